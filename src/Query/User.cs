/*
 * Lists every user with their roles: the query joins each user's role links to the role table to
 * collect role names, runs in the database, and is then reshaped in memory into view models whose
 * Role holds those names joined by commas.
 */
using Microsoft.AspNet.Identity.EntityFramework;
using EvneVan.Web.Models;
using EvneVan.Web.Models.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace EvneVan.Web.Query
{
    public class User
    {
        private ApplicationDbContext context = new ApplicationDbContext();
        public IEnumerable<Users_in_Role_ViewModel> Users_In_Roles()
        {
            var users = context.Users;
            // The inner join is part of the same query, so role names come back with each user
            // rather than through a separate lookup per user.
            var usersWithRoles = from user in users
                                 select new
                                 {
                                     UserId = user.Id,
                                     Username = user.UserName,
                                     Email = user.Email,

                                     RoleNames = (from userRole in user.Roles
                                                  join role in context.Roles on userRole.RoleId
                                                  equals role.Id
                                                  select role.Name).ToList()
                                 };
             // ToList runs the query before string.Join, which the database query cannot express;
             // roles Admin and Editor give Role "Admin,Editor", and a user with no roles gets an
             // empty string.
             return usersWithRoles.ToList().Select(p => new Users_in_Role_ViewModel()
            {
                UserId = p.UserId,
                Username = p.Username,
                Email = p.Email,
                Role = string.Join(",", p.RoleNames)

            });
        }
       
    }
}
