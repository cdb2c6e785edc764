/*
 * Product type entity under one ProductCategoryID. It has a required code and description, a set
 * of optional charge and interval values, and creation and modification fields.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace EvneVan.Web.Models
{
    public class ProductType
    {
        public long ProductTypeID { get; set; }
        public long ProductCategoryID { get; set; }
        [Required(ErrorMessage = "Product Type Code is required")]
        [MaxLength(4)]
        [Display(Name = "Product Type Code")]
        public string ProductTypeCode { get; set; }
        [Required(ErrorMessage = "Product Type Description is required")]
        [MaxLength(128)]
        [Display(Name = "Product Type Description")]
        public string Description { get; set; }
        public Nullable<int> ExpectedRegistrationInterval { get; set; }
        public Nullable<int> GraduatedRate { get; set; }
        /// <summary>
        /// Each charge figure is a nullable decimal, so null means not set and is distinct from 0.
        /// </summary>
        public Nullable<decimal> GraduatedServiceCharge { get; set; }
        public Nullable<decimal> ServiceCharge { get; set; }
        public Nullable<decimal> ServiceChargeByAttribute { get; set; }
        public Nullable<decimal> ServiceChargeByBrand { get; set; }
        public Nullable<decimal> ServiceChargeByModel { get; set; }
        public Nullable<decimal> ServiceChargeScaleDown { get; set; }
        /// <summary>
        /// Status is a byte holding a value from 0 to 255, not a boolean.
        /// </summary>
        public byte Status { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }

        
    }
}
