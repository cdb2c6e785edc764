// Stand-in for Microsoft.AspNet.Identity.EntityFramework (not served here): the user, role and user-role rows
// of the AspNetUsers, AspNetRoles and AspNetUserRoles tables, and the context that holds them.
using System.Collections.Generic;
using System.Data.Entity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    /// <summary>
    /// Abstract here, unlike the library's IdentityUser, which can be created directly.
    /// </summary>
    public abstract class IdentityUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public virtual ICollection<IdentityUserRole> Roles { get; set; }
    }

    public class IdentityRole
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class IdentityUserRole
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }

    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString) { }

        public virtual IDbSet<TUser> Users { get; set; }
        public virtual IDbSet<IdentityRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            modelBuilder.Entity<IdentityRole>().ToTable("AspNetRoles");
            modelBuilder.Entity<IdentityUserRole>().ToTable("AspNetUserRoles").HasKey(r => new { r.UserId, r.RoleId });
            modelBuilder.Entity<TUser>().HasMany(u => u.Roles).WithRequired().HasForeignKey(r => r.UserId);
        }
    }
}
