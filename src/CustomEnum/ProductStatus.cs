/*
 * Product application states with explicit values 0 to 8, so reordering members keeps each number,
 * and Pending is 0, the default. Description text differs from the name for InProgress
 * ("Processing"), ApplicationDecline ("Declined") and IncompleteRegistration ("Incomplete").
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum ProductStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Processing")]
        InProgress = 1,
        [Description("Approved")]
        ApplicationApproved = 2,
        [Description("Declined")]
        ApplicationDecline = 3,
        [Description("Scheduled For Inspection")]
        ScheduledForInspection = 4,
        [Description("Inspected")]
        Inspected = 5,
        [Description("Cancelled")]
        Cancelled = 6,
        [Description("On Hold")]
        OnHold=7,
        [Description("Incomplete")]
        IncompleteRegistration = 8,
    }
}
