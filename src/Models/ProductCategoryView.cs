/*
 * Flat view of a product category with its sector's name added, so a listing can show SectorName
 * without a separate lookup; it has no validation attributes.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class ProductCategoryView
    {
            public long ProductCategoryID { get; set; }
            public Nullable<long> SectorID { get; set; }
            public string Description { get; set; }
            public System.DateTime DateCreated { get; set; }
            public string CreatedBy { get; set; }
            public Nullable<System.DateTime> LastModifiedDate { get; set; }
            public string LastModifiedBy { get; set; }

            public string SectorName { get; set; }
    }
}
