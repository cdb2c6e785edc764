/*
 * Holds audit action kinds numbered 1 to 3, so a default value of 0 matches no member, and a
 * static Roles class of role name strings.
 */
using Microsoft.AspNet.Identity;
using System;
using System.Web;

namespace EvneVan.Web.Models.Helper
{
    #region Enum
    public enum AuditActionType
    {
        Create = 1,
        Update = 2,
        Delete = 3
    }
    #endregion

    #region Class
    /// <summary>
    /// Constants are compiled into every caller, so changing a name here needs those callers
    /// rebuilt.
    /// </summary>
    public static class Roles
    {
        public const string CompanyUser = "Company User";
        public const string SuperAdministrator = "Super Administrator";
        public const string CanAuditRequest = "Can Audit Request";
        public const string CanGenerateEDemandNote = "Can Generate EDemand Note";
        public const string InspectionOfficer = "Inspection Officer";
        public const string CanIssueWaver = "Can Issue Waver";
        public const string CanGenerateReport = "Can Generate Report";
        public const string TestRole = "Test Role";
    }

    #endregion
}
