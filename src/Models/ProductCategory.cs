/*
 * Category entity with an optional SectorID, a required description of at most 128 characters, and
 * creation and modification fields.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace EvneVan.Web.Models
{
    public class ProductCategory
    {
        public long ProductCategoryID { get; set; }
        /// <summary>
        /// SectorID is nullable, so a category may have no sector.
        /// </summary>
        public Nullable<long> SectorID { get; set; }
        [Required(ErrorMessage = "Product Description is required")]
        [MaxLength(128)]
        [Display(Name = "ProductCategory Description")]
        public string Description { get; set; }
        public System.DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// Both navigation properties are typed ProductCategory, so each one links this category to
        /// another category row.
        /// </summary>
        public virtual ProductCategory ProductCategory1 { get; set; }
        public virtual ProductCategory ProductCategory2 { get; set; }
    }
}
