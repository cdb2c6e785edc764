/*
 * Brand states with explicit values; Pending is 0, the default.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum ProductBrandStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Done")]
        Done = 1
    }
}
