/*
 * Serves admin pages for products: a partial view for picking a reason for approval, a list of
 * disapproved products, and two lists of product inspections. Each list action reads a database
 * view through the shared db context and copies each row into a view model. It then gives each row
 * an alias built from a running counter and an MD5 hash of the product ID and creation time. A
 * dictionary mapping each alias to its real ID is stored under Session["ProductIdentityTable"].
 * All three list actions write to that same key, so the session holds only the aliases of the list
 * loaded most recently.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using EvneVan.Web.Helpers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// One context per controller instance; every action in this file queries through it, and
        /// each list query is run with ToListAsync before its loop starts.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();
        /// <summary>
        /// Returns a partial view with an empty inspection model; the dropdown lists admin users
        /// with UserId as the value and Name as the text, and id is handed to the view unchanged as
        /// the product ID.
        /// </summary>
        public ActionResult SelectReasonForApproval(string id)
        {
            CompanyProductInspection model = new CompanyProductInspection();
            ViewBag.UserId = new SelectList(db.AdminUserViews, "UserId", "Name");
            ViewBag.CompanyProductID = id;
            return PartialView(model);
        }
        public async Task<ActionResult> DisapprovedProducts()
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                // Only rows with ApprovalStatus 2 are listed, with the most recent approval dates
                // first.
                var applications = await db.CompanyProductApprovalRequestViews.Where(x => x.ApprovalStatus == 2).OrderByDescending(x => x.ApprovalDate).ToListAsync();
                List<CompanyProductViewModel> products = new List<CompanyProductViewModel>();
                var identityTable = new Dictionary<string, string>();
                // Running counter prefixed to each alias: rows 0, 1 and 2 get "0", "1" and "2" in
                // front of their hash, so two rows with the same product ID and creation time
                // still get different aliases and the Dictionary.Add below does not throw on a
                // duplicate key.
                int identifier = 0;
                foreach (var product in applications)
                {
                    var pnv = new CompanyProductViewModel
                    {
                        CompanyProductID = product.CompanyProductID
                    };
                    // ToLongTimeString keeps only the time of day, so the hash input is the
                    // product ID text followed by that time, without the date.
                    pnv.CompanyProductIDAlias = identifier + new MD5Helper().GetHashedString(product.CompanyProductID.ToString() + product.DateCreated.ToLongTimeString());
                    // Falls back to DateCreated when no approval date is recorded; the format
                    // gives a three-letter month, a two-digit day and a four-digit year.
                    var date_time = product.ApprovalDate ?? product.DateCreated;
                    pnv.DateCreated = date_time.ToString("MMM dd, yyyy");
                    pnv.ProductName = product.ProductName;
                    pnv.Company = new Company { CompanyID = product.CompanyID, CompanyName = product.CompanyName };
                    pnv.Status = product.PaymentStatus;
                    pnv.ReferenceNumber = product.ReferenceNumber;
                    products.Add(pnv);
                    // Maps the alias back to the real product ID for the session table stored
                    // after the loop.
                    identityTable.Add(pnv.CompanyProductIDAlias, pnv.CompanyProductID);
                    ++identifier;
                }
                // Replaces any table stored by the other list actions in this file, since all
                // three use the same session key.
                Session["ProductIdentityTable"] = identityTable;
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                // Indexing AppSettings gives null for a missing key, so ToString then throws
                // NullReferenceException.
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(products);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<ActionResult> InspectionChecklist()
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                // No filter, so every inspection row is listed, newest DateCreated first; unlike
                // DisapprovedProducts, DateCreated is kept as a DateTime instead of a formatted
                // string.
                var applications = await db.CompanyProductInspectionViews.OrderByDescending(x => x.DateCreated).ToListAsync();
                List<CompanyProductInspectionViewModel> products = new List<CompanyProductInspectionViewModel>();
                var identityTable = new Dictionary<string, string>();
                int identifier = 0;
                foreach (var product in applications)
                {
                    var pnv = new CompanyProductInspectionViewModel
                    {
                        CompanyProductID = product.CompanyProductID
                    };
                    // Same alias scheme as DisapprovedProducts; the counter prefix keeps the keys
                    // unique for the Add below.
                    pnv.CompanyProductIDAlias = identifier + new MD5Helper().GetHashedString(product.CompanyProductID.ToString() + product.DateCreated.ToLongTimeString());
                    pnv.DateCreated = product.DateCreated;
                    pnv.ProductName = product.ProductName;
                    pnv.CompanyID = product.CompanyID;
                    pnv.CompanyName = product.CompanyName;
                    pnv.ReferenceNumber = product.ReferenceNumber;
                    pnv.InspectionID = product.InspectionID;
                    pnv.InspectorID = product.InspectorID;
                    pnv.InspectionStatus = product.InspectionStatus;
                    pnv.InspectorFirstName = product.InspectorFirstName;
                    pnv.InspectorLastName = product.InspectorLastName;
                    pnv.InspectorPFNumber = product.InspectorPFNumber;
                    pnv.DateOfInspection = product.DateOfInspection;
                    products.Add(pnv);
                    identityTable.Add(pnv.CompanyProductIDAlias, pnv.CompanyProductID);
                    ++identifier;
                }
                // Overwrites the table from whichever list was loaded before.
                Session["ProductIdentityTable"] = identityTable;
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(products);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<ActionResult> ScheduledInspectionList()
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                // Runs the same unfiltered query and mapping as InspectionChecklist, so both pages
                // get the same rows; only the view rendered differs, chosen by the action name.
                var applications = await db.CompanyProductInspectionViews.OrderByDescending(x => x.DateCreated).ToListAsync();
                List<CompanyProductInspectionViewModel> products = new List<CompanyProductInspectionViewModel>();
                var identityTable = new Dictionary<string, string>();
                int identifier = 0;
                foreach (var product in applications)
                {
                    var pnv = new CompanyProductInspectionViewModel
                    {
                        CompanyProductID = product.CompanyProductID
                    };
                    pnv.CompanyProductIDAlias = identifier + new MD5Helper().GetHashedString(product.CompanyProductID.ToString() + product.DateCreated.ToLongTimeString());
                    pnv.DateCreated = product.DateCreated;
                    pnv.ProductName = product.ProductName;
                    pnv.CompanyID = product.CompanyID;
                    pnv.CompanyName = product.CompanyName;
                    pnv.ReferenceNumber = product.ReferenceNumber;
                    pnv.InspectionID = product.InspectionID;
                    pnv.InspectorID = product.InspectorID;
                    pnv.InspectionStatus = product.InspectionStatus;
                    pnv.InspectorFirstName = product.InspectorFirstName;
                    pnv.InspectorLastName = product.InspectorLastName;
                    pnv.InspectorPFNumber = product.InspectorPFNumber;
                    pnv.DateOfInspection = product.DateOfInspection;
                    products.Add(pnv);
                    identityTable.Add(pnv.CompanyProductIDAlias, pnv.CompanyProductID);
                    ++identifier;
                }
                // Same session key again, so opening this list after another discards that list's
                // aliases.
                Session["ProductIdentityTable"] = identityTable;
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(products);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
