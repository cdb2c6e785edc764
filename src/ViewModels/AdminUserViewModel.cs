/*
 * Holds one admin user as flat properties: a numeric Id beside a string UserId, the name parts,
 * contact details, and a single role as both RoleId and RoleName.
 */
namespace EvneVan.Web.ViewModels
{
    /// <summary>
    /// An admin user as the users forms show it.
    /// </summary>
    public class AdminUserViewModel
    {
        public long Id { get; set; }
        public string UserId { get; set; }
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
