/*
 * Two admin actions show one product's details, using an alias from the URL in place of its real
 * key. Each sets the session module and ViewBag navigation values, then looks the alias up in the
 * session's ProductIdentityTable to get the CompanyProductID. It then loads that product's row and
 * its brands, newest first, into a CompanyProductViewModel. An earlier page in the same session
 * must have filled that table. Any exception ends in a redirect to a list page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using EvneVan.Web.ViewModels;
using System.Data.Entity;
using System.Data;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        public async Task<ActionResult> pendingproducts(string id)
        {
            try { 
                Session["Module"] = "PRODUCTS";
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "pendingproducts";
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                // If the BaseUrl app setting is missing, ToString throws here and the request
                // falls through to the reports redirect.
                ViewBag.BaseUrl = System.Configuration.ConfigurationManager.AppSettings["BaseUrl"].ToString();

                // A null id gets a 400 response here, before the session table is read.
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                // The indexer throws KeyNotFoundException for an alias not in the table. If the
                // session has no table, the cast gives null and indexing throws. Either way the
                // catch sends the request to the redirect, not to the 404 below.
                var storedKey = (Session["ProductIdentityTable"] as Dictionary<string, string>)[id];
                // FirstOrDefaultAsync gives null only when the stored key matches no row, which is
                // the one case that returns 404.
                var product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();
                if (product == null)
                {
                    return HttpNotFound();
                }

                // The real key is passed on while the alias field is left empty. The brand list is
                // queried inside the initializer, sorted by DateCreated descending.
                var vm = new CompanyProductViewModel
                {
                    CompanyProductID = product.CompanyProductID,
                    CompanyProductIDAlias = "",
                    ProductName = product.ProductName,
                    ProductCategoryDescription = product.ProductCategoryDescription,
                    ProductTypeDescription = product.ProductTypeDescription,
                    ServiceCharge = product.ServiceCharge,
                    ReferenceNumber = product.ReferenceNumber,
                    CompanyProductBrands = await db.CompanyProductBrands.Where(x => x.CompanyProductID == product.CompanyProductID).OrderByDescending(x => x.DateCreated).ToListAsync()
                };
                return View(vm);

            }
            catch (Exception) { }

            // An unknown alias or a lost session goes back to the reports, whose list opens these pages.
            return RedirectToAction("reports", "admin");
        }

        public async Task<ActionResult> paymentconfirmationview(string id)
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                // ViewBag.Action names the list action rather than this one, so the view sees the
                // list as the current page.
                ViewBag.Action = "paymentconfirmationlist";
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];

                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                var storedKey = (Session["ProductIdentityTable"] as Dictionary<string, string>)[id];
                var product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();
                if (product == null)
                {
                    return HttpNotFound();
                }

                var vm = new CompanyProductViewModel
                {
                    CompanyProductID = product.CompanyProductID,
                    CompanyProductIDAlias = "",
                    ProductName = product.ProductName,
                    ProductCategoryDescription = product.ProductCategoryDescription,
                    ProductTypeDescription = product.ProductTypeDescription,
                    ServiceCharge = product.ServiceCharge,
                    ReferenceNumber = product.ReferenceNumber,
                    CompanyProductBrands = await db.CompanyProductBrands.Where(x => x.CompanyProductID == product.CompanyProductID).OrderByDescending(x => x.DateCreated).ToListAsync()
                };
                return View(vm);

            }
            catch (Exception) { }

            // Failures here go back to the payment confirmation list rather than to the reports.
            return RedirectToAction("paymentconfirmationlist", "admin");
        }
    }
}
