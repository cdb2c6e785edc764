using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Item line of a company product.
    /// </summary>
    public class CompanyProductItem
    {
        public long CompanyProductItemID { get; set; }
        public string CompanyProductID { get; set; }
    }
}
