/*
 * Sector entity with a required name of at most 128 characters, a creation time and creator, and
 * last-modified fields that may be null.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace EvneVan.Web.Models
{
    // This class represents a sector of product catogory
    public class ProductCategorySector
    {
        public long SectorID { get; set; }
        [Required(ErrorMessage = "Sector Name is required")]
        [MaxLength(128)]
        [Display(Name = "Sector Name")]
        public string SectorName { get; set; }
        public System.DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
    }
}
