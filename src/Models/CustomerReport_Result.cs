/*
 * Holds twelve nullable integer values returned together as one row, with no logic of its own.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class CustomerReport_Result
    {
        /// <summary>
        /// Each property is nullable, so a missing value arrives as null and must be handled apart
        /// from 0. Property names are kept exactly as spelled, including their casing.
        /// </summary>
        public Nullable<int> NumberDueforExipration { get; set; }
        public Nullable<int> NotSatisfactory { get; set; }
        public Nullable<int> Fair { get; set; }
        public Nullable<int> Satisfactory { get; set; }
        public Nullable<int> Pending { get; set; }
        public Nullable<int> InProgress { get; set; }
        public Nullable<int> ApplicationApproved { get; set; }
        public Nullable<int> ApplicationDecline { get; set; }
        public Nullable<int> scheduleforinspection { get; set; }
        public Nullable<int> inspected { get; set; }
        public Nullable<int> Recommendation { get; set; }
        public Nullable<int> AwaitingPayment { get; set; }
    }
}
