/*
 * Approval flags with explicit values; Disapproved is 0, so a default value reads as Disapproved.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum ProductApprovalStatus
    {
        [Description("Approved")]
        Approved = 1,
        [Description("Disapproved")]
        Disapproved = 0
    }
}
