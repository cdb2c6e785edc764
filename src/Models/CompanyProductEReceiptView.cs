using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// E-receipt joined with its request, product and company.
    /// </summary>
    public class CompanyProductEReceiptView
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string EReceiptID { get; set; }
        public string EReceiptUrl { get; set; }
        public string ReferenceNumber { get; set; }
        public string ProductName { get; set; }
        public string CompanyName { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
