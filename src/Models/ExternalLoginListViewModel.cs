/*
 * Holds one settable string, ReturnUrl, and carries no other state or behaviour.
 */
using System.Web;

namespace EvneVan.Web.Models
{
    public class ExternalLoginListViewModel
    {
        public string ReturnUrl { get; set; }
    }
}
