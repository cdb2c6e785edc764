/*
 * Four authorized admin report pages, each showing at most the 30 rows with the newest
 * DateCreated. Every action copies the route values into ViewBag, marks Session["Module"] as
 * "REPORTS", runs one query through db and renders the default view. The renewal and defaulters
 * lists turn each row into a CompanyProductViewModel with a hashed alias. They also save an
 * alias-to-ID dictionary in Session["ProductIdentityTable"], so the session holds only the aliases
 * from whichever of those two lists ran last. The demand-note and e-receipt reports pass the view
 * rows through unchanged and leave that session table alone.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using EvneVan.Web.CustomEnum;
using EvneVan.Web.Helpers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Mail;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        #region Companies Due for renewal tab

        /// <summary>
        /// Lists rows from CompanyProductViews whose DateOfNextRenewal is at or before the server's
        /// current local time, so items that fell due in the past stay listed.
        /// </summary>
        [Authorize]
        public async Task<ActionResult> DueForRenewal()
        {
            // Any exception, whether from the database, the hashing or the alias table, is
            // thrown on, so the user sees the error.
            try
            {
                // These values let the view tell which controller, action and id rendered it; the
                // RouteValueDictionary indexer yields null for a key the route lacks, such as a
                // missing id.
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                // With skip fixed at 0, every request gets the first page of 30.
                int skip = 0, pageSize = 30;

                // This marks the session as being in the reports module. It is set before the
                // query, so it holds even if the query later fails.
                Session["Module"] = "REPORTS";
                // Nothing is skipped: at most the 30 newest rows by DateCreated are returned.
                List<CompanyProductView> results = await db.CompanyProductViews.Where(x=>x.DateOfNextRenewal <= DateTime.Now).OrderByDescending(x => x.DateCreated).Skip(skip).Take(pageSize).ToListAsync();
                // The model list and the alias table are filled in the same loop, one entry each
                // per row, in the query's order.
                List<CompanyProductViewModel> model = new List<CompanyProductViewModel>();
                Dictionary<string, string> ProductIdentityTable = new Dictionary<string, string>();

                foreach (var item in results)
                {
                    CompanyProductViewModel newProduct = new CompanyProductViewModel { CompanyProductID = item.CompanyProductID };
                    // The alias is the MD5Helper hash of the ID joined to the long time string,
                    // which has one-second resolution; ID "42" at 3:15:07 PM in an en-US culture
                    // hashes "423:15:07 PM", so reloading in a later second gives the same row a
                    // new alias.
                    newProduct.CompanyProductIDAlias = new MD5Helper().GetHashedString(item.CompanyProductID.ToString() + DateTime.Now.ToLongTimeString());
                    newProduct.CreatedBy = item.CreatedBy;
                    // The date becomes display text with an abbreviated month, two-digit day and
                    // four-digit year, so the view cannot sort or compute on it as a date.
                    newProduct.DateCreated = item.DateCreated.ToString("MMM dd, yyyy");
                    newProduct.IsDemandNoteGenerated = item.IsDemandNoteGenerated;
                    newProduct.LastModifiedBy = item.LastModifiedBy;
                    newProduct.LastModifiedDate = item.LastModifiedDate;
                    newProduct.ProductCategoryID = item.ProductCategoryID;
                    newProduct.ProductName = item.ProductName;
                    newProduct.ProductTypeID = item.ProductTypeID;
                    newProduct.Status = item.Status;
                    // The view row carries only the company name, so this Company has just
                    // CompanyName set and every other field left at its default.
                    newProduct.Company = new Company { CompanyName = item.CompanyName };
                    model.Add(newProduct);
                    // Dictionary.Add throws on a duplicate alias, and the catch throws it on.
                    ProductIdentityTable.Add(newProduct.CompanyProductIDAlias, newProduct.CompanyProductID);
                }

                // Assigning under the same key replaces any table stored by an earlier run of
                // either list.
                Session["ProductIdentityTable"] = ProductIdentityTable;

                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];

                return View(model);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Companies Due for renewal tab

        #region Default list report

        /// <summary>
        /// Lists CompanyProducts whose Status equals the integer value of ProductStatus.Pending,
        /// with the same alias and session handling as the renewal list.
        /// </summary>
        [Authorize]
        public async Task<ActionResult> DefaultersList()
        {
            try
            {
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                int skip = 0, pageSize = 30;

                Session["Module"] = "REPORTS";
                // Only pending products are listed. Include loads Company in the same query, so
                // the view can read company fields without further lookups.
                List<CompanyProduct> results = await db.CompanyProducts.Where(x=>x.Status == (int)ProductStatus.Pending).Include(p => p.Company).OrderByDescending(x => x.DateCreated).Skip(skip).Take(pageSize).ToListAsync();
                List<CompanyProductViewModel> model = new List<CompanyProductViewModel>();
                Dictionary<string, string> ProductIdentityTable = new Dictionary<string, string>();

                foreach (var item in results)
                {
                    // The mapping matches DueForRenewal field for field, except for the company.
                    CompanyProductViewModel newProduct = new CompanyProductViewModel { CompanyProductID = item.CompanyProductID };
                    newProduct.CompanyProductIDAlias = new MD5Helper().GetHashedString(item.CompanyProductID.ToString() + DateTime.Now.ToLongTimeString());
                    newProduct.CreatedBy = item.CreatedBy;
                    newProduct.DateCreated = item.DateCreated.ToString("MMM dd, yyyy");
                    newProduct.IsDemandNoteGenerated = item.IsDemandNoteGenerated;
                    newProduct.LastModifiedBy = item.LastModifiedBy;
                    newProduct.LastModifiedDate = item.LastModifiedDate;
                    newProduct.ProductCategoryID = item.ProductCategoryID;
                    newProduct.ProductName = item.ProductName;
                    newProduct.ProductTypeID = item.ProductTypeID;
                    newProduct.Status = item.Status;
                    newProduct.Company = item.Company;
                    model.Add(newProduct);
                    // Aliases are built from the ID and the time string, so two rows collide only
                    // if they share an ID within the same second. A collision throws here.
                    ProductIdentityTable.Add(newProduct.CompanyProductIDAlias, newProduct.CompanyProductID);
                }

                // This overwrites the table left by DueForRenewal, so aliases rendered by that
                // page no longer resolve from this session entry.
                Session["ProductIdentityTable"] = ProductIdentityTable;

                return View(model);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Default list report

        #region Generated Demand Notes report

        /// <summary>
        /// Shows demand-note rows without mapping or aliasing, so Session["ProductIdentityTable"]
        /// keeps whatever an earlier list stored.
        /// </summary>
        [Authorize]
        public async Task<ActionResult> GeneratedDemandNotes()
        {
            try
            {
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                int skip = 0, pageSize = 30;

                Session["Module"] = "REPORTS";
                // The view type goes straight to the view; its DateCreated only sets the order,
                // and the 30-row limit applies after sorting.
                List<CompanyProductDemandNoteView> results = await db.CompanyProductDemandNoteViews.OrderByDescending(x=>x.DateCreated).Skip(skip).Take(pageSize).ToListAsync();


                return View(results);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Generated Demand Notes report

        #region Generated E-Receipts report

        /// <summary>
        /// Shows e-receipt rows the same way as the demand-note report, with no alias table.
        /// </summary>
        [Authorize]
        public async Task<ActionResult> GeneratedEReceipts()
        {
            try
            {
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                int skip = 0, pageSize = 30;

                Session["Module"] = "REPORTS";
                // The newest 30 e-receipt rows by DateCreated are loaded in one query and rendered
                // as they are.
                List<CompanyProductEReceiptView> results = await db.CompanyProductEReceiptViews.OrderByDescending(x => x.DateCreated).Skip(skip).Take(pageSize).ToListAsync();


                return View(results);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Generated E-Receipts report 
    }
}
