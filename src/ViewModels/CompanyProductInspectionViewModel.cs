using System;

namespace EvneVan.Web.ViewModels
{
    /// <summary>
    /// A scheduled inspection as the inspection lists show it.
    /// </summary>
    public class CompanyProductInspectionViewModel
    {
        public string CompanyProductID { get; set; }
        public string CompanyProductIDAlias { get; set; }
        public string ProductName { get; set; }
        public long CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string ReferenceNumber { get; set; }
        public string InspectionID { get; set; }
        public string InspectorID { get; set; }
        public string InspectorFirstName { get; set; }
        public string InspectorLastName { get; set; }
        public string InspectorPFNumber { get; set; }
        public int InspectionStatus { get; set; }
        public DateTime? DateOfInspection { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
