using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// A product a company registers; Status holds a ProductStatus value.
    /// </summary>
    public class CompanyProduct
    {
        public string CompanyProductID { get; set; }
        public long CompanyID { get; set; }
        public string ProductName { get; set; }
        public long ProductCategoryID { get; set; }
        public long ProductTypeID { get; set; }
        public int Status { get; set; }
        public byte IsDemandNoteGenerated { get; set; }
        public string Manufacturer { get; set; }
        public string Country { get; set; }
        public string Destination { get; set; }
        public string CRInvoice { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public virtual Company Company { get; set; }
    }
}
