/*
 * Plain projection of a company row with its state and LGA names added as text, so one object can
 * be displayed without resolving StateID or LGAID. It has no validation attributes and no logic,
 * and every date and ID field except CompanyID is nullable.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
  public  class CompanyView
    {
        //Company        
        public long CompanyID { get; set; }
        public string UserId { get; set; }
        public string CompanyName { get; set; }
        public string ContactPersonName { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public Nullable<System.DateTime> DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public Nullable<int> StateID { get; set; }
        public Nullable<int> LGAID { get; set; }
        public Nullable<int> Status { get; set; }
        public string CACNumber { get; set; }
        public string WareHouseAddress { get; set; }
        public string BusinessAddressLocationCode { get; set; }
        public string CertificateOfIncorporationId { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a missing time reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> DateCreated { get; set; }
        public Nullable<System.DateTime> DateLastModified { get; set; }
        public string LGAName { get; set; }
        public string StateName { get; set; }

    }
}
