/*
 * Bundles the product status totals, two lists of month-keyed counts and the customer report
 * totals into one object so they travel together.
 */
using System.Collections.Generic;
using System.Web;

namespace EvneVan.Web.Models.DTO
{
    public class AnalyticsDTO
    {
        public spProductStatus_Result ProductStatus { get; set; }
        public List<SPCompanyProductPerMonth_Result> MonthlyCount { get; set; }
        public List<SPRegiteredCompanyPerMonth_Result> RegisteredCompanyMonthlyCount { get; set; }
        public CustomerReport_Result CustomerReportResult { get; set; }
    }
}
