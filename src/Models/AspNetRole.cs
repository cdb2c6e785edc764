using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Role row of the AspNetRoles table.
    /// </summary>
    public class AspNetRole
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
