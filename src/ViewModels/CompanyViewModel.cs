/*
 * Holds one company's registration, contact, address and status details together with its list of
 * products. The tests show the admin company list filling CompanyIDAlias, and the pending-company
 * page opening a company by that alias with its owner's UserId and its products.
 */
using System;
using System.Collections.Generic;
using EvneVan.Web.Models;

namespace EvneVan.Web.ViewModels
{
    /// <summary>
    /// A company with its products, as the company page shows it.
    /// </summary>
    public class CompanyViewModel
    {
        public long CompanyID { get; set; }
        /// <summary>
        /// Set by the company list and handed back to the pending-company page, which finds the
        /// company by it; an alias the page does not know sends it back to the companies list.
        /// </summary>
        public string CompanyIDAlias { get; set; }
        public string UserId { get; set; }
        public string CompanyName { get; set; }
        public string ContactPersonName { get; set; }
        public string ContactPersonPhoneNumber { get; set; }
        public string ContactPersonEmail { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public DateTime? DateOfIncorporation { get; set; }
        public string Tin { get; set; }
        public string CACNumber { get; set; }
        public string CertificateOfIncorporationId { get; set; }
        public string WareHouseAddress { get; set; }
        public string StateName { get; set; }
        public string LGAName { get; set; }
        public int? Status { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateLastModified { get; set; }
        /// <summary>
        /// Filled when one company is opened; for the seeded company Acme both of its products come
        /// back, Plug before Wire.
        /// </summary>
        public List<CompanyProduct> CompanyProducts { get; set; }
    }
}
