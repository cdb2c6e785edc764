using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// E-receipt issued when a payment is confirmed.
    /// </summary>
    public class CompanyProductEReceipt
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string EReceiptID { get; set; }
        public string CompanyProductApprovalRequestID { get; set; }
        public string EReceiptUrl { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
