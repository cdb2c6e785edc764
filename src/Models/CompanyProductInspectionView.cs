/*
 * Flattened read model that joins one inspection of a company product with the product's company
 * details and the inspector's name fields. It has no behavior of its own. Product, request,
 * inspector and inspection identifiers are strings, while CompanyID is a long, so lookups must
 * convert between the two kinds.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class CompanyProductInspectionView
    {
        public string CompanyProductID { get; set; }
        public string ProductName { get; set; }
        public string ReferenceNumber { get; set; }

        //Company
        public string CompanyName { get; set; }
        public long CompanyID { get; set; }
        public string ContactPersonName { get; set; }
        public string UserId { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public DateTime? DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public string CACNumber { get; set; }
        public string WareHouseAddress { get; set; }
        public string BusinessAddressLocationCode { get; set; }
        public string CertificateOfIncorporationId { get; set; }
        //Inspection
        public string CompanyProductApprovalRequestID { get; set; }
        public string InspectorID { get; set; }
        public string CommentAndReview { get; set; }
        /// <summary>
        /// InspectionStatus is a non-nullable int, so an unset value reads as 0 rather than null.
        /// </summary>
        public int InspectionStatus { get; set; }
        public DateTime? DateOfInspection { get; set; }
        public string InspectorFirstName { get; set; }
        public string InspectorLastName { get; set; }
        public string InspectorPFNumber { get; set; }
        /// <summary>
        /// DateCreated is a non-nullable DateTime, so if it is never assigned it holds
        /// DateTime.MinValue, unlike the nullable DateOfInspection above.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public string InspectionID { get; set; }
    }
}
