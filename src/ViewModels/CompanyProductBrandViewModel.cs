/*
 * Three brand shapes build on each other by inheritance. CompanyProductBrandView holds the fields
 * the edit form posts. CompanyProductBrandViewModel adds audit stamps, the photo and document ids,
 * the parent product, its documents and the approval request.
 * CompanyProductBrandInspectedViewModel adds the inspection results. Either derived class can
 * therefore be passed wherever one of its base shapes is expected.
 */
using System;
using System.Collections.Generic;
using EvneVan.Web.Models;

namespace EvneVan.Web.ViewModels
{
    /// <summary>
    /// A brand with its photo and documents, as the brand detail pages show it.
    /// </summary>
    public class CompanyProductBrandViewModel : CompanyProductBrandView
    {
        /// <summary>
        /// A document belongs to this brand when its OwnerID equals this value.
        /// </summary>
        public string CompanyProductBrandDocumentID { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public string ProductPhotoID { get; set; }
        public CompanyProduct CompanyProduct { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until a caller assigns a list.
        /// </summary>
        public List<Document> Documents { get; set; }
        public CompanyProductApprovalRequestView ApprovalRequestDetails { get; set; }
    }

    /// <summary>
    /// A brand with the inspection of its product.
    /// </summary>
    public class CompanyProductBrandInspectedViewModel : CompanyProductBrandViewModel
    {
        public int InspectionStatus { get; set; }
        /// <summary>
        /// As a non-nullable DateTime, it reads DateTime.MinValue when no inspection date was set.
        /// </summary>
        public DateTime DateOfInspection { get; set; }
        public string InspectorFirstName { get; set; }
        public string InspectorLastName { get; set; }
        public string CommentAndReview { get; set; }
    }

    /// <summary>
    /// The brand fields the edit form posts.
    /// </summary>
    public class CompanyProductBrandView
    {
        public long CompanyProductBrandID { get; set; }
        public string CompanyProductID { get; set; }
        public string BrandName { get; set; }
        public int BusinessType { get; set; }
        public long ProductTypeID { get; set; }
        public string ProductDescription { get; set; }
        public string FactoryAddress { get; set; }
        public string ManufacturingProcess { get; set; }
        public string PackagingSpecifications { get; set; }
        public string ProductComponent { get; set; }
    }
}
