/*
 * Record whose title is kept as a byte array while its description is plain text; it has no logic.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class Reason
    {
        public string ReasonID { get; set; }
        public byte[] ReasonTitle { get; set; }
        public string ReasonDescription { get; set; }
        public System.DateTime DateCreated { get; set; }
    }
}
