/*
 * Five business types with implicit values 0 to 4; the Description text differs from the member
 * name for ImporterAndBrandOwner and ImporterOnly.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum BusinessTypeEnum
    {
        [Description("Distributor")]
        Distributor,
        [Description("Exporter")]
        Exporter,
        [Description("Importer & Brand Owner")]
        ImporterAndBrandOwner,
        [Description("Importer Only")]
        ImporterOnly, 
        [Description("Manufacturer")]
        Manufacturer
    }
}
