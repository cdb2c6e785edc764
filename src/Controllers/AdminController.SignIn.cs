using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Microsoft.AspNet.Identity;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// The admin landing page after sign-in.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        /// <summary>
        /// Checks the password against AspNetUsers and signs the user in with a forms ticket whose name is the
        /// user's Id (what GetUserId reads) and whose data is the user name. Stands in for Identity's cookie sign-in.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Login(string email, string password, string returnUrl)
        {
            var user = db.AspNetUsers.FirstOrDefault(x => x.Email == email || x.UserName == email);
            if (user == null || new PasswordHasher().VerifyHashedPassword(user.PasswordHash, password ?? "") != PasswordVerificationResult.Success)
            {
                ViewBag.ReturnUrl = returnUrl;
                ViewBag.Message = "Invalid email or password.";
                return View();
            }
            var cookie = FormsAuthentication.GetAuthCookie(user.Id, false);
            var ticket = FormsAuthentication.Decrypt(cookie.Value);
            cookie.Value = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(ticket.Version, ticket.Name, ticket.IssueDate, ticket.Expiration, false, user.UserName ?? ""));
            Response.Cookies.Add(cookie);
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return RedirectToAction("Index", "Admin");
        }
    }
}
