using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Standard check recorded against an approval request.
    /// </summary>
    public class CompanyProductStandardCheckModel
    {
        public long CompanyProductStandardCheckModelID { get; set; }
        public string ApprovalRequestID { get; set; }
    }
}
