using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Approval request whose product has its demand note generated.
    /// </summary>
    public class CompanyProductDemandNoteView
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string ApprovalRequestID { get; set; }
        public string ReferenceNumber { get; set; }
        public string ProductName { get; set; }
        public string CompanyName { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
