using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// An inspection scheduled for an approval request.
    /// </summary>
    public class CompanyProductInspection
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string InspectionID { get; set; }
        public string CompanyProductApprovalRequestID { get; set; }
        public string InspectorID { get; set; }
        public DateTime? DateOfInspection { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
