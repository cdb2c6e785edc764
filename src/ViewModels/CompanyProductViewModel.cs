using System;
using System.Collections.Generic;
using EvneVan.Web.Models;

namespace EvneVan.Web.ViewModels
{
    /// <summary>
    /// A product as the admin lists and detail pages show it; CompanyProductIDAlias is its key in the
    /// session's ProductIdentityTable.
    /// </summary>
    public class CompanyProductViewModel
    {
        public string CompanyProductID { get; set; }
        public string CompanyProductIDAlias { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public string DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public byte IsDemandNoteGenerated { get; set; }
        public long ProductCategoryID { get; set; }
        public string ProductCategoryDescription { get; set; }
        public long ProductTypeID { get; set; }
        public string ProductTypeDescription { get; set; }
        public decimal? ServiceCharge { get; set; }
        public int Status { get; set; }
        public string ReferenceNumber { get; set; }
        public string Remark { get; set; }
        public string ConfirmedPaymentDate { get; set; }
        public string Manufacturer { get; set; }
        public string Country { get; set; }
        public string Destination { get; set; }
        public string CRInvoice { get; set; }
        public Company Company { get; set; }
        public List<CompanyProductItem> Items { get; set; }
        public List<ManufacturerDetail> ApprovedProducts { get; set; }
        public List<CompanyProductStandardCheckModel> ApprovalModel { get; set; }
        public List<CompanyProductBrand> CompanyProductBrands { get; set; }
    }
}
