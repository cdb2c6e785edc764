/*
 * Flattened read model that joins a company product with its category, its type, its company and
 * the company's state and LGA names, all as plain properties. Category and type appear both as
 * numeric IDs and as description strings, so one object can be shown without further lookups. It
 * carries no logic; each value is whatever the code filling it assigns.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class CompanyProductView
    {
        //Product
        public string CompanyProductID { get; set; }
        public string ProductName { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// This is stored as a byte rather than a bool, so callers compare it against numbers such
        /// as 0 or 1, and any other byte value can also appear.
        /// </summary>
        public byte IsDemandNoteGenerated { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public long ProductCategoryID { get; set; }
        public string ProductCategoryDescription { get; set; }
        public long ProductTypeID { get; set; }
        public string ProductTypeDescription { get; set; }
        /// <summary>
        /// Null means no charge value was set, which is different from a charge of 0.
        /// </summary>
        public Nullable<decimal> ServiceCharge { get; set; }
        public string ReferenceNumber { get; set; }
        public Nullable<System.DateTime> DateOfNextRenewal { get; set; }
        //Company
        public long CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string ContactPersonName { get; set; }
        public string UserId { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public Nullable<System.DateTime> DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public string CACNumber { get; set; }
        public string WareHouseAddress { get; set; }
        public string BusinessAddressLocationCode { get; set; }
        public string CertificateOfIncorporationId { get; set; }

        public Nullable<int> ExpectedRegistrationInterval { get; set; }

        public string StateName { get; set; }
        public string LGAName { get; set; }
    }
}
