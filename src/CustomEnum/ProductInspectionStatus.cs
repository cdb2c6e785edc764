/*
 * Inspection states with explicit values; Pending is 0, the default.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum ProductInspectionStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Inspected")]
        Inspected = 1

    }
}
