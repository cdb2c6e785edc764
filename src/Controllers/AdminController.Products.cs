/*
 * Admin actions for company products: a create form and its post, an edit form and its post, a
 * delete confirmation view, and two product listings. Both listings build view models that carry
 * an MD5-based alias for each product ID and store an alias-to-ID dictionary in
 * Session["ProductIdentityTable"]. The create post adds the new product's alias to that dictionary
 * and redirects with the alias, so a listing must have run earlier in the session for that path to
 * be taken. All data goes through the shared db context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Newtonsoft.Json;
using EvneVan.Web.Helpers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// Product types are loaded only when at least one category exists, and only for the first
        /// category FirstOrDefault returns. With no categories, neither ViewBag entry is set and
        /// the partial view renders without them.
        /// </summary>
        public async Task<ActionResult> CreateProduct()
        {
            try {
                // This is an unexecuted query: FirstOrDefault and the SelectList each enumerate
                // it, so the categories are read twice.
                var productCategories = db.ProductCategories;
                var defaultProductCategory = productCategories.FirstOrDefault();

                if (defaultProductCategory != null) {
                    ViewBag.ProductCategoryID = new SelectList(productCategories, "ProductCategoryID", "Description");

                    ViewBag.ProductTypes = await db.ProductTypes.Where(x => x.ProductCategoryID == defaultProductCategory.ProductCategoryID).ToListAsync();
                }

                return PartialView();
            }
            catch (Exception) {

                // A bare throw rethrows the same exception with its stack trace; the catch adds
                // nothing else.
                throw;
            }
        }

        /// <summary>
        /// A valid post is tied to the company whose UserId matches the signed-in user; if there is
        /// no such company the result is 404. The ID, company, creator and creation date are always
        /// set here, overwriting any posted values.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CreateProduct(CompanyProduct product)
        {
            try {
                if (ModelState.IsValid) {
                    string userId = User.Identity.GetUserId();

                    Company company = await db.Companies.Where(x => x.UserId == userId).FirstOrDefaultAsync();
                    if (company == null)
                        return HttpNotFound();

                    product.CompanyProductID = Guid.NewGuid().ToString();
                    product.CompanyID = company.CompanyID;
                    product.CreatedBy = userId;
                    product.DateCreated = DateTime.Now;

                    db.CompanyProducts.Add(product);
                    // The product is saved before any session work, so a later exception in this
                    // method still leaves it stored.
                    db.SaveChanges();

                    Session["ISCREATEPRODUCTBRAND"] = true;

                    var identityTable = Session["ProductIdentityTable"];

                    // The table exists only if Reports or DueForApproval ran earlier in this
                    // session. Without it, the method falls through to the Reports redirect.
                    if (identityTable != null) {
                        // The alias is the MD5 hash of the product ID plus the current long time
                        // string, so the same ID hashed in a different second gets a different
                        // alias.
                        CompanyProductViewModel model = new CompanyProductViewModel {

                            CompanyProductID = product.CompanyProductID,
                            CompanyProductIDAlias = new MD5Helper().GetHashedString(product.CompanyProductID.ToString() + System.DateTime.Now.ToLongTimeString()),
                            CreatedBy = product.CreatedBy,
                            DateCreated = product.DateCreated.ToString("MMM dd, yyyy"),
                            IsDemandNoteGenerated = product.IsDemandNoteGenerated,
                            LastModifiedBy = product.LastModifiedBy,
                            LastModifiedDate = product.LastModifiedDate,
                            ProductCategoryID = product.ProductCategoryID,
                            ProductName = product.ProductName,
                            ProductTypeID = product.ProductTypeID,
                            Status = product.Status

                        };

                        // The as cast yields null if the session value is any other type. In that
                        // case the Add below throws.
                        var sessionData = identityTable as Dictionary<string, string>;
                        sessionData.Add(model.CompanyProductIDAlias, model.CompanyProductID);

                        // The redirect carries the alias, not the raw ID, and the dictionary entry
                        // just added maps it back.
                        return RedirectToAction("pendingproducts", new { id = model.CompanyProductIDAlias });
                    }
                }
                ViewBag.CompanyId = new SelectList(db.Companies, "ID", "UserId", product.CompanyID);

                // An invalid model and a missing identity table both end here.
                return RedirectToAction("Reports");

     
            }
            catch (Exception) {

                throw;
            }
        }

        /// <summary>
        /// A null id gives 400 and an unknown id gives 404. The type list is filtered to the
        /// product's own category.
        /// </summary>
        public async Task<ActionResult> EditProduct(string id)
        {
            if (id == null)
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);

            var product = await db.CompanyProducts.FindAsync(id);

            if (product == null)
                return HttpNotFound();

            var productCategories = db.ProductCategories;

            ViewBag.ProductCategories = new SelectList(productCategories, "ProductCategoryID", "Description");

            // This stays a deferred query and runs only when the view enumerates it.
            ViewBag.ProductTypes = db.ProductTypes.Where(x => x.ProductCategoryID == product.ProductCategoryID);

            return View(product);
        }

        /// <summary>
        /// Marking the posted object Modified writes every mapped property from it. Fields the form
        /// does not post are saved with whatever the model binder left in them.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditProduct(CompanyProduct product)
        {
            if (ModelState.IsValid) {
                db.Entry(product).State = EntityState.Modified;

                await db.SaveChangesAsync();

                return RedirectToAction("Index");
            }
            // On an invalid post only CompanyId is placed in ViewBag before the view is shown
            // again.
            ViewBag.CompanyId = new SelectList(db.Companies, "Id", "UserId", product.CompanyID);

            return View(product);
        }

        /// <summary>
        /// Only looks up and shows the product; no record is removed here.
        /// </summary>
        public async Task<ActionResult> DeleteProduct(string id)
        {
            if (id == null) {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var product = await db.CompanyProducts.FindAsync(id);

            if (product == null) {
                return HttpNotFound();
            }

            return View(product);
        }

        /// <summary>
        /// Lists every product, newest first, with its Company eager-loaded. The session alias
        /// table is rebuilt from scratch on each call.
        /// </summary>
        public async Task<ActionResult> Reports()
        {
            try {
                var companyProducts = await db.CompanyProducts.Include(p => p.Company).OrderByDescending(x => x.DateCreated).ToListAsync();

                var companyProductViewModels = new List<CompanyProductViewModel>();

                Dictionary<string, string> keyValue = new Dictionary<string, string>();

                foreach (var item in companyProducts) {
                    // DateCreated becomes display text using the "MMM dd, yyyy" pattern.
                    CompanyProductViewModel model = new CompanyProductViewModel {
                        CompanyProductID = item.CompanyProductID,
                        CompanyProductIDAlias = new MD5Helper().GetHashedString(item.CompanyProductID.ToString() + System.DateTime.Now.ToLongTimeString()),
                        CreatedBy = item.CreatedBy,
                        DateCreated = item.DateCreated.ToString("MMM dd, yyyy"),
                        IsDemandNoteGenerated = item.IsDemandNoteGenerated,
                        LastModifiedBy = item.LastModifiedBy,
                        LastModifiedDate = item.LastModifiedDate,
                        ProductCategoryID = item.ProductCategoryID,
                        ProductName = item.ProductName,
                        ProductTypeID = item.ProductTypeID,
                        Status = item.Status,
                        Company = item.Company

                    };

                    companyProductViewModels.Add(model);

                    // Dictionary.Add throws ArgumentException if an alias repeats.
                    keyValue.Add(model.CompanyProductIDAlias, model.CompanyProductID);
                }

                // The old table is replaced rather than merged, so aliases handed out by earlier
                // listings stop resolving.
                Session["ProductIdentityTable"] = keyValue;

                // Route values are copied into ViewBag; Id is null when the route has no id
                // segment.
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];

                return View(companyProductViewModels);
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Same flow as Reports, but only products with status DUE_FOR_VERIFICATION are listed, and
        /// Session["Module"] is set first.
        /// </summary>
        public async Task<ActionResult> DueForApproval()
        {
            try {
                Session["Module"] = "REPORTS";

                var companyProducts = await db.CompanyProducts.Where(x => x.Status==STATUS.DUE_FOR_VERIFICATION).Include(p => p.Company).OrderByDescending(x => x.DateCreated).ToListAsync();

                var companyProductViewModels = new List<CompanyProductViewModel>();

                Dictionary<string, string> keyValue = new Dictionary<string, string>();

                foreach (var item in companyProducts) {
                    CompanyProductViewModel model = new CompanyProductViewModel {
                        CompanyProductID = item.CompanyProductID,
                        CompanyProductIDAlias = new MD5Helper().GetHashedString(item.CompanyProductID.ToString() + System.DateTime.Now.ToLongTimeString()),
                        CreatedBy = item.CreatedBy,
                        DateCreated = item.DateCreated.ToString("MMM dd, yyyy"),
                        IsDemandNoteGenerated = item.IsDemandNoteGenerated,
                        LastModifiedBy = item.LastModifiedBy,
                        LastModifiedDate = item.LastModifiedDate,
                        ProductCategoryID = item.ProductCategoryID,
                        ProductName = item.ProductName,
                        ProductTypeID = item.ProductTypeID,
                        Status = item.Status,
                        Company = item.Company
                    };

                    companyProductViewModels.Add(model);

                    keyValue.Add(model.CompanyProductIDAlias, model.CompanyProductID);
                }

                // This also overwrites the shared table, so whichever listing ran last decides
                // which aliases resolve.
                Session["ProductIdentityTable"] = keyValue;

                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];

                return View(companyProductViewModels);
            }
            catch (Exception) {
                throw;
            }
        }
    }
}
