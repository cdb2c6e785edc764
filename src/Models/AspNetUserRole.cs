using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Row of the AspNetUserRoles table giving a user a role.
    /// </summary>
    public class AspNetUserRole
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }
}
