/*
 * Declares only an empty parameterless constructor, so creating an instance does nothing and the
 * object holds no state.
 */
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace EvneVan.Web.Models.Helper
{
    public class UserManager
    {
        public UserManager()
        {
        }
    }
}
