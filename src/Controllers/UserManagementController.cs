/*
 * Admin screens for users and their roles. ViewList answers a paged grid request, and
 * UsersWithRoles lists each Identity user with comma-joined role names. Details, AssignUserRole,
 * RemoveUserRole and UpdateRoles show or change role membership through the OWIN
 * ApplicationUserManager. The injected ApplicationContext serves admin users, AspNetRoles and
 * AspNetUsers, while an ApplicationDbContext is created and disposed by the controller itself.
 */
using EvneVan.Web.Models;
using EvneVan.Web.Models.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.AspNet.Identity.EntityFramework;
using EvneVan.Web.Query;
using System.Linq.Dynamic.Core;
using EvneVan.Web.Models.Helper;

namespace EvneVan.Web.Controllers
{
    public class UserManagementController : Controller
    {
        ApplicationContext applicationContext;
        private ApplicationUserManager _userManager;
        /// <summary>
        /// Owned by this controller and released in Dispose; UsersWithRoles reads Identity users
        /// and roles through it.
        /// </summary>
        private ApplicationDbContext context = new ApplicationDbContext();

        public UserManagementController(ApplicationContext _applicationContext)
        {
            this.applicationContext = _applicationContext;
        }
        // GET: UserManagement
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult ViewList()
        {
            List<Users_in_Role_ViewModel> data = new List<Users_in_Role_ViewModel>();
            // Convert.ToInt32 turns a missing value into 0, so without length the page is empty.
            // Example: start=20 and length=10 return rows 21 to 30 of the filtered, sorted list.
            int startRec = Convert.ToInt32(Request["start"]);
            int pageSize = Convert.ToInt32(Request["length"]);
            string searchValue = Request["search[value]"];
            string sortColumnName = Request["columns[" + Request["order[0][column]"] + "][name]"];
            string sortDirection = Request["order[0][dir]"];
            int totalRecords = 0;
            User user = new User();
            var allUsers = user.Users_In_Roles();
            data = allUsers.ToList();
            // recordsTotal counts every row before the search; recordsFiltered counts what is left
            // after it.
            totalRecords = data.Count;

            if (!string.IsNullOrEmpty(searchValue))
            {
                data = allUsers.Where(x => x.Username.Contains(searchValue)).ToList();
            }
            int recFilter = data.Count;




            // Sorts only when the requested column name matches a public property of the view
            // model, so other text never reaches the dynamic OrderBy. A missing name becomes an
            // empty string and matches none.
            if (typeof(Users_in_Role_ViewModel).GetProperty(sortColumnName ?? "") != null)
            {
                // Anything but desc, in any letter case, sorts ascending.
                string direction = string.Equals(sortDirection, "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
                data = data.AsQueryable().OrderBy(sortColumnName + " " + direction).ToList();
            }
            data = data.Skip(startRec).Take(pageSize).ToList();
            // draw is echoed back unchanged so the client can match this reply to its request.
            return Json(new { data = data, draw = Request["draw"], recordsTotal = totalRecords, recordsFiltered = recFilter }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult AddRole(string userid, string Name)
        {

            return View();
        }
        public ActionResult Details(long? Id)
        {
            if (Id == null)
            {
                return View("Error");
            }
            // All roles are loaded so the view can offer every one next to the admin user.
            var adminUser = applicationContext.AdminUsers.Find(Id);
            var roleNames = applicationContext.AspNetRoles.ToList();
            var adminUserRole = new AssignAdminRole
            {
                AdminUser = adminUser,
                RoleNames = roleNames,
            };
            return View(adminUserRole);
        }
        public JsonResult RemoveUserRole(string UserId, string RoleName)
        {
            UserManager.RemoveFromRole(UserId, RoleName);
            return Json("success", JsonRequestBehavior.AllowGet);
        }
        public JsonResult AssignUserRole(string UserId, string RoleName)
        {
            UserManager.AddToRole(UserId, RoleName);
            return Json("success", JsonRequestBehavior.AllowGet);
        }
        #region Users in Roles
        public ActionResult UsersWithRoles()
        {
            var users = context.Users;

            // The first projection runs in the database, joining each user's role ids to role
            // names. After ToList, the second Select joins those names in memory. Example: roles
            // Inspection Officer and Test Role give "Inspection Officer,Test Role", and a user
            // with no roles gets an empty string.
            var users_in_roles = users.Select(user =>
                    new
                    {
                        UserId = user.Id,
                        Username = user.UserName,
                        Email = user.Email,
                        RoleNames = (from userRole in user.Roles
                                     join role in context.Roles on userRole.RoleId
                                     equals role.Id
                                     select role.Name).ToList()
                    }).ToList().Select(p => new Users_in_Role_ViewModel()
                    {
                        UserId = p.UserId,
                        Username = p.Username,
                        Email = p.Email,
                        Role = string.Join(",", p.RoleNames)
                    });
            return View(users_in_roles);
        }
        #endregion
        /// <summary>
        /// Passes staffid to AddToRole as the user and userid as the role. With no userid, staffid
        /// is taken as an email, and the matching AspNetUsers Id goes to ViewBag.staff, or null if
        /// none matches. Every branch renders the partial with all roles.
        /// </summary>
        public ActionResult UpdateRoles(string userid, string staffid)
        {
            if (staffid != null)
            {
                if (userid != null)
                {
                    UserManager.AddToRole(staffid, userid);
                    ViewBag.staff = staffid;
                    return PartialView(applicationContext.AspNetRoles.ToList());
                }
                else
                {
                    var staffUserId = applicationContext.AspNetUsers.Where(x => x.Email == staffid).Select(x => x.Id).FirstOrDefault();
                    ViewBag.staff = staffUserId;
                    return PartialView(applicationContext.AspNetRoles.ToList());
                }

            }
            else
            {
                return PartialView(applicationContext.AspNetRoles.ToList());
            }

        }
        public ApplicationUserManager UserManager
        {
            get
            {
                // Uses the stored manager when one was set, otherwise fetches it from the OWIN
                // context on each access without keeping it.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the controller's own ApplicationDbContext is disposed; the injected
                // ApplicationContext is left to whoever supplied it.
                context.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
