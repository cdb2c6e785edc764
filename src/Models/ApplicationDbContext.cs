using Microsoft.AspNet.Identity.EntityFramework;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Sign-in user of the AspNetUsers table.
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
    }

    /// <summary>
    /// Identity's view of the same database: users and roles.
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        static ApplicationDbContext() { System.Data.Entity.Database.SetInitializer<ApplicationDbContext>(null); }

        public ApplicationDbContext() : base("name=DefaultConnection") { }
    }
}
