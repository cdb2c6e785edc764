/*
 * Email template modules with implicit values 0 to 3, each labelled by a Description attribute.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum EmailTemplateModuleEnum
    {
        [Description("Company Account Setup Module")]
        CompanyAccountSetupModule,
        [Description("Admin Account Setup Module")]
        AdminAccountSetupModule,
        [Description("Forgot Password Module")]
        ForgotPasswordModule,
        [Description("Weekly Newsletter Module")]
        WeeklyNewsLetterModule
    }
}
