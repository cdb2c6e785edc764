/*
 * Two admin actions show one company product's details, one for the approved list and one for the
 * disapproved list, and both follow the same path. The route id is an alias that is looked up in
 * the session's "ProductIdentityTable" to get the real CompanyProductID, so that table must
 * already be in session before either action runs. The product row and its brands are then loaded
 * from db into a CompanyProductViewModel for the view. A null id gives 400, an unknown product
 * gives 404, and any thrown exception sends the user back to the matching list action.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using EvneVan.Web.ViewModels;
using EvneVan.Web.Models;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// The two database reads are awaited one after the other on the same db context, the
        /// product first and its brands second.
        /// </summary>
        public async Task<ActionResult> Approved(string id)
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "approvalchecklist";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                // If the BaseUrl setting is missing, the indexer yields null, so ToString throws
                // and the request falls through to the redirect below.
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();

                if (id == null) { return new HttpStatusCodeResult(HttpStatusCode.BadRequest); }
                Dictionary<string, string> productTable = Session["ProductIdentityTable"] as Dictionary<string, string>;
                // If the session table is absent, the as-cast gives null and this index throws; if
                // the alias is not a key, it throws KeyNotFoundException; either way the catch
                // leads to the redirect.
                var storedKey = productTable[id];
                CompanyProductView product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();
                if (product == null) { return HttpNotFound(); }
                // Brands are ordered by DateCreated descending, so the newest brand comes first in
                // the list.
                var model = new CompanyProductViewModel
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
                return View(model);
            }
            catch (Exception e) { }
            // Reached only after an exception, since every path through the try block returns.
            return RedirectToAction("approvalchecklist", "admin");
        }

        /// <summary>
        /// Same steps as Approved, except no BaseUrl is put in ViewBag and failures return to the
        /// disapproved list.
        /// </summary>
        public async Task<ActionResult> Disapproved(string id)
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "disapprovedproducts";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];

                if (id == null) { return new HttpStatusCodeResult(HttpStatusCode.BadRequest); }
                Dictionary<string, string> productTable = Session["ProductIdentityTable"] as Dictionary<string, string>;
                var storedKey = productTable[id];
                CompanyProductView product = await db.CompanyProductViews.Where(x => x.CompanyProductID == storedKey).FirstOrDefaultAsync();
                if (product == null) { return HttpNotFound(); }
                var model = new CompanyProductViewModel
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
                return View(model);
            }
            catch (Exception e) { }
            // Reached only after an exception inside the try block, since each path there returns.
            return RedirectToAction("disapprovedproducts", "admin");
        }
    }
}
