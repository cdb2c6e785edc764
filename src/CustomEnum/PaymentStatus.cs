/*
 * Payment states: AwaitingPayment is 0 and shows as "Awaiting", Paid is 1.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum PaymentStatus
    {
        [Description("Awaiting")]
        AwaitingPayment,
        [Description("Paid")]
        Paid
    }
}
