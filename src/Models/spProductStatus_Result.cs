/*
 * Row of status figures and totals. Every property is a nullable int, so a missing figure is null,
 * not 0.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class spProductStatus_Result
    {
        public Nullable<int> Pending { get; set; }
        public Nullable<int> InProgress { get; set; }
        public Nullable<int> ApplicationApproved { get; set; }
        public Nullable<int> ApplicationDecline { get; set; }
        public Nullable<int> scheduleforinspection { get; set; }
        public Nullable<int> inspected { get; set; }
        public Nullable<int> Recommendation { get; set; }
        public Nullable<int> DemandNoteGenerated { get; set; }
        public Nullable<int> DemandNoteNotGenerated { get; set; }

        /// <summary>
        /// These three totals are separate values; the class does not check them against the status
        /// figures above.
        /// </summary>
        public Nullable<int> TotalProduct { get; set; }

        public Nullable<int> TotalCompanyTemp { get; set; }

        public Nullable<int> TotalCompany { get; set; }
    }
}
