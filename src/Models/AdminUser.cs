using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Back-office user's details beside its AspNetUsers row.
    /// </summary>
    public class AdminUser
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string PFNumber { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateEdited { get; set; }
    }
}
