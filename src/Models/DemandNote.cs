/*
 * Plain shapes for the demand-note exchange: a request with its line items, a reply carrying a
 * link plus a response code and message, and a callback carrying a reference ID and a receipt
 * callback URL. None of them has logic.
 */
using System.Collections.Generic;
using System.Web;

namespace EvneVan.Web.Models
{
    public class DemandNote
    {
        public string RevenueCode { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string Tin { get; set; }
        public string CompanyEmail { get; set; }
        public string RefCode { get; set; }
        public string State { get; set; }
        public string EReceptCallBackURL { get; set; }
        /// <summary>
        /// Items is not initialized, so it stays null until a caller assigns a list.
        /// </summary>
        public List<Item> Items { get; set; }

    }

    public class Item
    {
        public string ItemDescription { get; set; }
        /// <summary>
        /// Amount is a string, so no numeric format or range is enforced here.
        /// </summary>
        public string Amount { get; set; }
        public string ItemCode { get; set; }
    }

    public class Response
    {
        public string DemandNoteLink { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
    }

    public class EDemandAPICallBack
    {
        public string ReferenceID { get; set; }
        public string EReceptCallbackURL { get; set; }
    }
}
