using EvneVan.Web.Models;
using Microsoft.AspNet.Identity;

namespace EvneVan.Web
{
    /// <summary>
    /// The user manager a request gets from GetOwinContext().GetUserManager.
    /// </summary>
    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(ApplicationDbContext context) : base(context) { }

        public static ApplicationUserManager Create()
        {
            return new ApplicationUserManager(new ApplicationDbContext());
        }
    }
}
