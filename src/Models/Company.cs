using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Registered company, moved here from CompanyTemp once approved.
    /// </summary>
    public class Company
    {
        public long CompanyID { get; set; }
        public string UserId { get; set; }
        public string CompanyName { get; set; }
        public string ContactPersonName { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public DateTime? DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public int? StateID { get; set; }
        public int? LGAID { get; set; }
        public int? Status { get; set; }
        public string CACNumber { get; set; }
        public string WareHouseAddress { get; set; }
        public string BusinessAddressLocationCode { get; set; }
        public string CertificateOfIncorporationId { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateLastModified { get; set; }
    }
}
