/*
 * Serves the admin pages that list companies and open one company or product in detail. Companies
 * gives each company an alias made of a running counter followed by an MD5 hash of its ID and
 * creation date, and stores an alias-to-ID dictionary in session. PendingCompany takes an alias
 * from the route and looks it up in that dictionary, so a Companies visit must come first in the
 * same session. PendingProduct looks a product up by its real ID and returns a partial view with
 * its brands. PendingProductProcessDeclaration returns a partial view with no model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Newtonsoft.Json;
using EvneVan.Web.Helpers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using System.Data.Entity;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        public async Task<ActionResult> Companies()
        {
            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "companies";
                // Newest companies come first, and this order sets the counter prefix each
                // company's alias gets.
                var companies = await db.CompanyViews.OrderByDescending(x => x.DateCreated).ToListAsync();
                var model = new List<CompanyViewModel>();
                var identityTable = new Dictionary<string, long>();
                int identifier = 0;
                foreach (var company in companies)
                {
                    // The int is concatenated with the hash string, so the first company's alias
                    // is "0" followed by its hash, the second "1" followed by its hash, and so on.
                    var cvm = new CompanyViewModel
                    {
                        CompanyID = company.CompanyID,
                        CompanyIDAlias = identifier + new MD5Helper().GetHashedString(company.CompanyID.ToString() + company.DateCreated),
                        CompanyName = company.CompanyName,
                        ContactPersonName = company.ContactPersonName,
                        ContactPersonEmail = company.ContactPersonEmail,
                        StateName = company.StateName,
                        Status = company.Status,
                        DateCreated = company.DateCreated
                    };
                    model.Add(cvm);
                    // Dictionary.Add throws on a duplicate key. The counter prefix keeps every
                    // alias in one listing distinct, even if two hashes were the same.
                    identityTable.Add(cvm.CompanyIDAlias, cvm.CompanyID);
                    ++identifier;
                }
                // Each visit replaces the whole table. An alias from an older listing still
                // resolves only if the new listing produces exactly the same alias.
                Session["CompanyIdentityTable"] = identityTable;
                return View(model);
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the exception and keeps its original stack trace.
                throw;
            }
        }

        public async Task<ActionResult> PendingCompany(string id)
        {
            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "companies";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];

                if (id == null)
                {
                    // A missing id ends in 400 before session or database are touched.
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }

                // The as cast gives null when the session holds no table, for example when
                // Companies has not been visited.
                Dictionary<string, long> dict = Session["CompanyIdentityTable"] as Dictionary<string, long>;

                // The indexer throws KeyNotFoundException for an unknown alias, and
                // NullReferenceException when dict is null. The empty catch swallows both, and the
                // method then redirects to the company list.
                var storedKey = dict[id];

                var company = await db.CompanyViews.FirstOrDefaultAsync(x => x.CompanyID == storedKey);

                if (company == null)
                {
                    return HttpNotFound();
                }

                // The route's alias is kept in the model, so the view can refer to the company the
                // same way the list did.
                var model = new CompanyViewModel
                {
                    CompanyID = company.CompanyID,
                    CompanyIDAlias = id,
                    CompanyName = company.CompanyName,
                    BusinessAddress = company.BusinessAddress,
                    BusinessPhoneNumber = company.BusinessPhoneNumber,
                    CACNumber = company.CACNumber,
                    CertificateOfIncorporationId = company.CertificateOfIncorporationId,
                    ContactPersonEmail = company.ContactPersonEmail,
                    ContactPersonName = company.ContactPersonName,
                    ContactPersonPhoneNumber = company.ContactPersonPhoneNumber,
                    DateCreated = company.DateCreated,
                    DateLastModified = company.DateLastModified,
                    DateOfIncorporation = company.DateOfIncorporation,
                    LGAName = company.LGAName,
                    StateName = company.StateName,
                    Status = company.Status,
                    Tin = company.Tin,
                    WareHouseAddress = company.WareHouseAddress,
                    UserId = company.UserId,
                    CompanyProducts = await db.CompanyProducts.Where(x => x.CompanyID == company.CompanyID).OrderByDescending(x => x.DateCreated).ToListAsync()

                };

                return View(model);
            }
            catch (Exception ex)
            {
            }
            // This line is reached only after an exception is swallowed. The list it redirects to
            // rebuilds the identity table.
            return RedirectToAction("companies", "admin");

        }

        public async Task<ActionResult> PendingProduct(string id)
        {

            try
            {
                ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = "companies";
                ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];

                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }

                // Here id is the product's real ID with no session lookup. The alias field below
                // is simply set to that same ID.
                var product = await db.CompanyProductViews.FirstOrDefaultAsync(x => x.CompanyProductID == id);

                if (product == null)
                {
                    return HttpNotFound();
                }

                var model = new CompanyProductViewModel
                {
                    ReferenceNumber = product.ReferenceNumber,
                    CompanyProductID = product.CompanyProductID,
                    CompanyProductIDAlias = product.CompanyProductID,
                    ProductCategoryDescription = product.ProductCategoryDescription,
                    ProductName = product.ProductName,
                    ProductTypeDescription = product.ProductTypeDescription,
                    ServiceCharge = product.ServiceCharge,
                    IsDemandNoteGenerated = product.IsDemandNoteGenerated,
                    CompanyProductBrands = await db.CompanyProductBrands.Where(x => x.CompanyProductID == product.CompanyProductID).ToListAsync()
                };

                // A partial view is returned, so this output is meant to be embedded in another
                // page rather than shown as a full page.
                return PartialView(model);

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<ActionResult> PendingProductProcessDeclaration()
        {

            try
            {
                return PartialView();
            }
            catch(Exception ex)
            {

            }
            // This null is returned only if creating the partial view throws.
            return  null;
        }
    }
}
