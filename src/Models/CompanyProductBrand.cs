using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// A brand of a company product; Status 0 is the unsaved draft, 1 saved.
    /// </summary>
    public class CompanyProductBrand
    {
        public long CompanyProductBrandID { get; set; }
        public string CompanyProductID { get; set; }
        public string CompanyProductBrandDocumentID { get; set; }
        public string BrandName { get; set; }
        public int BusinessType { get; set; }
        public long ProductTypeID { get; set; }
        public string ProductDescription { get; set; }
        public string FactoryAddress { get; set; }
        public string ManufacturingProcess { get; set; }
        public string PackagingSpecifications { get; set; }
        public string ProductComponent { get; set; }
        public int Status { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
    }
}
