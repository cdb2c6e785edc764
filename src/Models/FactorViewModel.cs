/*
 * Holds one required Purpose string; with default DataAnnotations settings, both null and an empty
 * string fail the Required check.
 */
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace EvneVan.Web.Models
{
    public class FactorViewModel
    {
        [Required(ErrorMessage = "The purpose of this certificate is a required field")]
        public string Purpose { get; set; }
    }
}
