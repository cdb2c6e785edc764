using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// A product's request for approval and its payment.
    /// </summary>
    public class CompanyProductApprovalRequest
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string ApprovalRequestID { get; set; }
        public string CompanyProductID { get; set; }
        public int ApprovalStatus { get; set; }
        public int PaymentStatus { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string Remark { get; set; }
    }
}
