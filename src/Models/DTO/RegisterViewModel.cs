using System;

namespace EvneVan.Web.Models.DTO
{
    /// <summary>
    /// Company registration form; Commands.Company.AddCompanyTemp copies it into CompanyTemp.
    /// </summary>
    public class RegisterViewModel
    {
        public string CompanyName { get; set; }
        public string ContactPersonName { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressLocationCode { get; set; }
        public DateTime? DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public int? StateID { get; set; }
        public int? LGAID { get; set; }
        public string CACNumber { get; set; }
        public string CertificateOfIncorporationId { get; set; }
        public string WareHouseAddress { get; set; }
    }
}
