/*
 * Manages admin users, reading from the AdminUserViews set and writing to the AspNetUsers,
 * AdminUsers and AspNetUserRoles tables through one context per controller instance. Creating a
 * user builds an identity account, an admin profile and a role link in memory and commits them
 * with a single save. The edit form is filled from the view row into an AdminUserViewModel, but
 * the edit POST binds and saves an AdminUser directly, keeping its stored creation date. Role
 * drop-downs come from AspNetRoles and post the role Id. Deleting removes only the AdminUsers row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using EvneVan.Web.CustomEnum;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using Microsoft.AspNet.Identity;

namespace EvneVan.Web.Controllers
{
    public class UsersController : Controller
    {
        /// <summary>
        /// Shared by all actions and released in Dispose.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();

        // GET: Users
        public async Task<ActionResult> Index()
        {
            // Unfiltered and in the order the data source returns.
            var result = await db.AdminUserViews.ToListAsync();
            return View(result);
        }

        public async Task<ActionResult> GetUsersByRoleID(string roleId)
        {
            // Filters on the role's string Id; an unknown role gives an empty list.
            List<AdminUserView> result = await db.AdminUserViews.Where(x => x.RoleId == roleId).ToListAsync();
            return PartialView(result);
        }

        // GET: Users/Details/5
        public async Task<ActionResult> Details(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            AdminUserView user = await db.AdminUserViews.FindAsync(id);
            if (user == null)
            {
                return HttpNotFound();
            }
            return View(user);
        }

        // GET: Users/Create
        public async Task<ActionResult> Create()
        {
            var vm = new AdminUserViewModel();
            // Role options post the role Id and show its Name.
            ViewBag.RoleId = new SelectList(db.AspNetRoles, "Id", "Name");
            return PartialView(vm);
        }

        // POST: Users/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(AdminUserView userView)
        {
            try
            {
                // Every new account gets the hash of the password stored under the
                // DefaultUserPassword app setting, produced by the ASP.NET Identity
                // PasswordHasher.
                PasswordHasher hasher = new PasswordHasher();
                string password = ConfigurationManager.AppSettings["DefaultUserPassword"];

                if (ModelState.IsValid)
                {
                    // The identity account's key is a new GUID string, which the profile and role
                    // rows below reuse as their UserId.
                    var newId = System.Guid.NewGuid().ToString();

                    // The email address doubles as the user name, the phone number is marked
                    // confirmed and the email unconfirmed, and SecurityStamp gets its own fresh
                    // GUID.
                    var user = new AspNetUser
                    {
                        Id = newId,
                        AccessFailedCount = 0,
                        Email = userView.Email,
                        EmailConfirmed = false,
                        LockoutEnabled = false,
                        LockoutEndDateUtc = DateTime.Now,
                        PasswordHash = hasher.HashPassword(password),
                        PhoneNumber = userView.PhoneNumber,
                        PhoneNumberConfirmed = true,
                        SecurityStamp = System.Guid.NewGuid().ToString(),
                        UserName = userView.Email
                    };

                    //insert netuser 
                    db.AspNetUsers.Add(user);

                    //insert admin user
                    var adminUser = new AdminUser
                    {
                        DateCreated = DateTime.Now,
                        DateEdited = DateTime.Now,
                        FirstName = userView.FirstName,
                        LastName = userView.LastName,
                        MiddleName = "",
                        PFNumber = userView.PFNumber,
                        UserId = user.Id
                    };

                    // The admin profile and role rows reference user.Id, and all three inserts are
                    // committed by the single SaveChangesAsync below, which Entity Framework runs
                    // in one transaction, so a failure saves none of them.
                    db.AdminUsers.Add(adminUser);


                    //insert into user role table
                    db.AspNetUserRoles.Add(new AspNetUserRole
                    {
                        Id = System.Guid.NewGuid().ToString(),
                        UserId = user.Id,
                        RoleId = userView.RoleId
                    });

                    //save
                    await db.SaveChangesAsync();


                }
                // Reached both after a save and when the model is invalid.
                return RedirectToAction("Index");
            }
            catch (Exception)
            {
                throw;
            }
        }




        // GET: Users/Edit/5
        public async Task<ActionResult> Edit(long? id)
        {


            // Filled before the id check, so it is set on every path of this action.
            ViewBag.RoleId = new SelectList(db.AspNetRoles, "Id", "Name");



            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            // Takes the first view row with this Id, or null when none exists, which becomes a
            // 404.
            AdminUserView user = await db.AdminUserViews.Where(x => x.Id == id).FirstOrDefaultAsync();

            if (user == null)
            {
                return HttpNotFound();
            }

            // Copies the view row field by field into the edit model the partial view expects,
            // including both the role Id and its display name.
            var userVm = new AdminUserViewModel()
            {
                Id = user.Id,
                FirstName = user.FirstName,
                MiddleName = user.MiddleName,
                LastName = user.LastName,
                Email = user.Email,
                PFNumber = user.PFNumber,
                PhoneNumber = user.PhoneNumber,
                RoleId = user.RoleId,
                RoleName = user.RoleName,
                UserId = user.UserId
            };
            return PartialView(userVm);
        }

        // POST: Users/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(AdminUser user)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Marks every column of the posted AdminUser as changed, so the whole row is
                    // written from the form values.
                    db.Entry(user).State = EntityState.Modified;
                    // Excludes DateCreated from the UPDATE, so the stored creation date is kept
                    // whatever the form posts.
                    db.Entry(user).Property(x => x.DateCreated).IsModified = false;
                    // Set after the entry is marked Modified; it is still saved because all other
                    // properties are already flagged as modified.
                    user.DateEdited = DateTime.Now;
                    await db.SaveChangesAsync();
                    return RedirectToAction("Index");
                }
                return View(user);
            }
            catch (Exception)
            {
                throw;
            }
        }


        // POST: Users/Delete/5
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> DeleteConfirmed(long id)
        {
            // Looks up the AdminUsers row by key; a missing row gives 404.
            AdminUser user = await db.AdminUsers.FindAsync(id);
            if (user == null) return HttpNotFound();
            db.AdminUsers.Remove(user);
            await db.SaveChangesAsync();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Disposes the context only when called explicitly, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
