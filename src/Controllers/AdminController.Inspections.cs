/*
 * Admin pages that turn a short product id from the URL into a stored product key and show
 * inspection screens for that product, plus a page that shows the signed-in user's company. The
 * two inspection actions follow the same path. They fill ViewBag with route values and BaseUrl,
 * then map the URL id to the real key through a string-to-string map kept in session under
 * "ProductIdentityTable". They then load the product view row and its brands into a
 * CompanyProductViewModel. These actions only work if that session map already holds the URL id as
 * a key.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using EvneVan.Web.ViewModels;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        [Route("admin/inspectionchecklist/{id}")]
        public async Task<ActionResult> InspectionCheckList(string id)
        {
            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "inspectionchecklist";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                // A missing BaseUrl setting makes ToString throw here, which lands in the catch
                // and ends in the redirect below.
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                Session["Module"] = "PRODUCTS";
                

                // A null id returns 400 before the session map is touched.
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }

               

                var idMappingTable = Session["ProductIdentityTable"] as Dictionary<string, string>;

                // The indexer throws when the session map is absent or the id is not one of its
                // keys. The catch then turns that into the redirect rather than a 404.
                var storedKey = idMappingTable[id];

                var product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();

                // A key that is in the map but has no matching row gives 404.
                if (product == null)
                {
                    return HttpNotFound();
                }

                // The alias is left blank, so the view only carries the real CompanyProductID.
                var productView = new CompanyProductViewModel
                {
                    CompanyProductID=product.CompanyProductID,
                    CompanyProductIDAlias="",
                    ProductName=product.ProductName,
                    ProductCategoryDescription=product.ProductCategoryDescription,
                    ProductTypeDescription=product.ProductTypeDescription,
                    ServiceCharge=product.ServiceCharge,
                    CompanyProductBrands = await db.CompanyProductBrands.Where(x => x.CompanyProductID == product.CompanyProductID).OrderByDescending(x => x.DateCreated).ToListAsync()
                };

                return View(productView);
            }
            catch (Exception ex)
            {

            }
            
            // Reached only when an exception was caught. It redirects to the list (id = "" drops the bad alias).
            return RedirectToAction("inspectionchecklist", "admin", new { id = "" });
        }

        /// <summary>
        /// This uses the same lookup and error flow as InspectionCheckList. The only difference is
        /// the Action name, the redirect target and the view it renders.
        /// </summary>
        [Route("admin/scheduledinspectionlist/{id}")]
        public async Task<ActionResult> ScheduledInspectionList(string id)
        {
            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "scheduledinspectionlist";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                Session["Module"] = "PRODUCTS";

                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                   

                var idMappingTable = Session["ProductIdentityTable"] as Dictionary<string, string>;

                var storedKey = idMappingTable[id];

                var product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();

                if (product == null)
                {
                    return HttpNotFound();
                }

                var productView = new CompanyProductViewModel
                {
                    CompanyProductID = product.CompanyProductID,
                    CompanyProductIDAlias = "",
                    ProductName = product.ProductName,
                    ProductCategoryDescription = product.ProductCategoryDescription,
                    ProductTypeDescription = product.ProductTypeDescription,
                    ServiceCharge = product.ServiceCharge,
                    CompanyProductBrands = await db.CompanyProductBrands.Where(x => x.CompanyProductID == product.CompanyProductID).OrderByDescending(x => x.DateCreated).ToListAsync()
                };

                // An explicit view name is passed because the action name differs from the view
                // file name.
                return View("ScheduledInspection", productView);
            }
            catch (Exception ex)
            {

            }

            // Reached only when an exception was caught. It redirects to the list (id = "" drops the bad alias).
            return RedirectToAction("scheduledinspectionlist", "admin", new { id = "" });
        }

        /// <summary>
        /// Unlike the inspection actions, this one takes Action from the route, ignores id, and
        /// lets exceptions propagate.
        /// </summary>
        public async Task<ActionResult> PushInspectionList(string id)
        {
            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = this.HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                var userId = User.Identity.GetUserId();
                // The company is matched on the Identity user id stored in Companies.UserId.
                // FirstOrDefault takes the first match if several exist.
                var company = db.Companies.Where(x => x.UserId == userId).FirstOrDefault();

                // Both conditions must hold. An anonymous user or a user with no company falls
                // through to the login redirect.
                if (User.Identity.IsAuthenticated && company != null)
                {
                    return View(company);
                }
            }
            catch (Exception ex)
            {
                // A bare throw rethrows with the original stack trace intact.
                throw;
            }
            return RedirectToAction("login", "admin");

        }

    }
}
