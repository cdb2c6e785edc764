using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Admin user joined with its sign-in row and role.
    /// </summary>
    public class AdminUserView
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PFNumber { get; set; }
        public string PhoneNumber { get; set; }
        public string RoleId { get; set; }
        public string RoleName { get; set; }
    }
}
