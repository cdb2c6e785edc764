/*
 * Pairs one AdminUser with a list of AspNetRole entries and has no logic.
 */
using System.Collections.Generic;
using System.Web;

namespace EvneVan.Web.Models.DTO
{
    public class AssignAdminRole
    {
        public AdminUser AdminUser { get; set; }
        public  List<AspNetRole> RoleNames { get; set; }
    }
}
