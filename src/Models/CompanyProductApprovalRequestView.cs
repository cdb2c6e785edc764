using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Approval request joined with its product and company.
    /// </summary>
    public class CompanyProductApprovalRequestView
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string ApprovalRequestID { get; set; }
        public string CompanyProductID { get; set; }
        public string ProductName { get; set; }
        public long CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string ReferenceNumber { get; set; }
        public int ApprovalStatus { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public int PaymentStatus { get; set; }
        public DateTime? PaymentDate { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
