/*
 * Validated input shape for an audit entry. Action, Controler, PreviousRecord and NewRecord are
 * required and capped at 250 characters each, so longer JSON snapshots fail validation here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace EvneVan.Web.Models.DTO
{
    public class AuditEventDTO
    {
        public Guid Id { get; set; }
        public string UserID { get; set; }

        [Required(ErrorMessage = "The Action Name is required")]
        [MaxLength(250)]
        [Display(Name = "Action Name")]
        public string Action { get; set; }

        [Required(ErrorMessage = "The Controler Name is required")]
        [MaxLength(250)]
        [Display(Name = "Controler Name")]
        public string Controler { get; set; }
        /// <summary>
        /// DatePerformed is a plain string with no validation, so its format depends on whoever
        /// sets it.
        /// </summary>
        public string DatePerformed { get; set; }
        [Required(ErrorMessage = "The Previous Record is required")]
        [MaxLength(250)]
        [Display(Name = "Previous Record")]
        public string PreviousRecord { get; set; }
        [Required(ErrorMessage = "The New Record is required")]
        [MaxLength(250)]
        [Display(Name = "New Record")]
        public string NewRecord { get; set; }
        /// <summary>
        /// EventChange has no attributes, so it may be null or of any length.
        /// </summary>
        public string EventChange { get; set; }
    }
}
