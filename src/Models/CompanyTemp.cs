/*
 * Editable company record checked through DataAnnotations during model validation. Every text
 * field except UserId is required and length-limited, so a post missing any of them fails before
 * the object is used. StateID, LGAID and Status carry no attributes and may stay null. State and
 * LGA are virtual navigation properties, which Entity Framework can load lazily.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace EvneVan.Web.Models
{
    public class CompanyTemp
    {
        public long CompanyID { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// MaxLength counts characters. A company name of 801 characters fails with the attribute's
        /// default message, while a missing name fails with the Required message.
        /// </summary>
        [Required(ErrorMessage = "Company Name is required")]
        [MaxLength(800)]
        [Display(Name = "Company Name")]
        public string CompanyName { get; set; }

        [Required(ErrorMessage = "Contact Person Name is required")]
        [MaxLength(800)]
        [Display(Name = "Contact Person Name")]
        public string ContactPersonName { get; set; }

        [Required(ErrorMessage = "Contact Person Phone Number is required")]
        [MaxLength(100)]
        [Display(Name = "Contact Person Phone Number")]
        public string ContactPersonPhoneNumber { get; set; }

        [Required(ErrorMessage = "Contact Person Email is required")]
        [MaxLength(500)]
        [Display(Name = "Contact Person Email")]
        public string ContactPersonEmail { get; set; }

        [Required(ErrorMessage = "Business Phone Number is required")]
        [MaxLength(100)]
        [Display(Name = "Business Phone Number")]
        public string BusinessPhoneNumber { get; set; }

        [Required(ErrorMessage = "Business Address is required")]
        [System.Web.Mvc.AllowHtml]
        [MaxLength(2000)]
        [Display(Name = "Business Address")]
        public string BusinessAddress { get; set; }

        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd-MMM-yyyy}", ApplyFormatInEditMode = true)]
        [Required(ErrorMessage = "Date Of Incorporation is required")]
        [Display(Name = "Date Of Incorporation")]
        public Nullable<System.DateTime> DateOfIncorporation { get; set; }

        [Required(ErrorMessage = "Tin is required")]
        [MaxLength(50)]
        [Display(Name = "Tin")]
        public string Tin { get; set; }

        /// <summary>
        /// StateID, LGAID and Status have no attributes, so null passes validation for each of
        /// them.
        /// </summary>
        public Nullable<int> StateID { get; set; }

        public Nullable<int> LGAID { get; set; }

        public Nullable<int> Status { get; set; }

        [Required(ErrorMessage = "CAC Number is required")]
        [MaxLength(50)]
        [Display(Name = "CAC Number")]
        public string CACNumber { get; set; }

        [Required(ErrorMessage = "Ware House Address is required")]
        [System.Web.Mvc.AllowHtml]
        [MaxLength(2000)]
        [Display(Name = "Ware House Address")]
        public string WareHouseAddress { get; set; }

        [Required(ErrorMessage = "Business Address Location Code is required")]
        [MaxLength(50)]
        [Display(Name = "Business Address Location Code")]
        public string BusinessAddressLocationCode { get; set; }

        [Required(ErrorMessage = "Certificate of Incorporation Id is required")]
        [MaxLength(50)]
        [Display(Name = "Certificate of Incorporation Id")]
        public string CertificateOfIncorporationId { get; set; }

        public virtual LGA LGA { get; set; }
        public virtual State State { get; set; }

    }
}
