using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Manufacturer detail of a company product.
    /// </summary>
    public class ManufacturerDetail
    {
        public long ManufacturerDetailID { get; set; }
        public string CompanyProductID { get; set; }
    }
}
