/*
 * Lists, shows, creates, edits and deletes ProductType rows through one Entity Framework context
 * owned by the controller instance, plus a partial list filtered by category. The create and edit
 * forms are partial views whose drop-downs come from ViewBag: categories from the
 * ProductCategories table, and statuses built from the ProductTypeEnum members. Both POST actions
 * overwrite the six charge fields with zero and stamp the audit fields before saving, so the
 * stored values never come from the form. Each save is followed by a redirect to Index, and
 * disposing the controller disposes the shared context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using EvneVan.Web.Models;
using EvneVan.Web.CustomEnum;

namespace EvneVan.Web.Controllers
{
    public class ProductTypesController : Controller
    {
        /// <summary>
        /// One context per controller instance; every action here reads and writes through it, and
        /// Dispose releases it.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();

        // GET: ProductTypes
        public async Task<ActionResult> Index()
        {

            // Newest first: the row with the latest CreatedDate is listed at the top.
            List<ProductType> productTypes = await db.ProductTypes.OrderByDescending(x => x.CreatedDate).ToListAsync();
            return View(productTypes);
        }


        public async Task<ActionResult> GetProductTypesByCategoryID(long? id)
        {
            // Returns an empty list, not a 404, when no product type belongs to the category.
            List<ProductType> result = await db.ProductTypes.Where(x => x.ProductCategoryID == id).ToListAsync();
            return PartialView(result);
        }

        // GET: ProductTypes/Details/5
        public async Task<ActionResult> Details(long? id)
        {
            // A missing id gives 400, while an id with no matching row gives 404 below.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            ProductType productType = await db.ProductTypes.FindAsync(id);
            if (productType == null)
            {
                return HttpNotFound();
            }
            return View(productType);
        }

        // GET: ProductTypes/Create
        public ActionResult Create()
        {
            // Turns each ProductTypeEnum member into an ID/Title pair for the status drop-down; a
            // member whose underlying value is 2 becomes ID 2 with its member name as Title.
            List<ProductTypeEnum> enumList = Enum.GetValues(typeof(ProductTypeEnum)).Cast<ProductTypeEnum>().ToList();
            var enumData = from e in enumList
                           select new
                           {
                               ID = (int)e,
                               Title = e.ToString()
                           };


            // Category options post ProductCategoryID and show Description; the POST Create binds
            // the chosen value onto the product type.
            ViewBag.ProductCategoryID = new SelectList(db.ProductCategories, "ProductCategoryID", "Description");

            ViewBag.Status = new SelectList(enumData.ToList(), "ID", "Title");

            return PartialView();
        }

        // POST: ProductTypes/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(ProductType productType)
        {
            try
            {
                // These assignments run after model binding has already filled ModelState, so they
                // do not change the IsValid result checked below; the charge fields always start
                // at zero and both dates get the current local time.
                productType.GraduatedRate = 0;
                productType.GraduatedServiceCharge = 0;
                productType.ServiceChargeByAttribute = 0;
                productType.ServiceChargeByBrand = 0;
                productType.ServiceChargeByModel = 0;
                productType.ServiceChargeScaleDown = 0;
                productType.CreatedBy = "";
                productType.CreatedDate = DateTime.Now;
                productType.ModifiedBy = "";
                productType.ModifiedDate = DateTime.Now;


                // Only a valid model is added and saved, in one SaveChangesAsync call.
                if (ModelState.IsValid)
                {

                    db.ProductTypes.Add(productType);
                    await db.SaveChangesAsync();
                }

                ViewBag.ProductCategoryID = new SelectList(db.ProductCategories, "ProductCategoryID", "Description", productType.ProductCategoryID);
                return RedirectToAction("Index");
            }
            catch (Exception)
            {
                throw;
            }
        }

        // GET: ProductTypes/Edit/5
        public async Task<ActionResult> Edit(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            ProductType productType = await db.ProductTypes.FindAsync(id);
            if (productType == null)
            {
                return HttpNotFound();
            }

            ViewBag.ProductCategoryID = new SelectList(db.ProductCategories, "ProductCategoryID", "Description", productType.ProductCategoryID);
            return PartialView(productType);
        }

        // POST: ProductTypes/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(ProductType productType)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    productType.GraduatedRate = 0;
                    productType.GraduatedServiceCharge = 0;
                    productType.ServiceChargeByAttribute = 0;
                    productType.ServiceChargeByBrand = 0;
                    productType.ServiceChargeByModel = 0;
                    productType.ServiceChargeScaleDown = 0;
                
                    productType.ModifiedBy = "";
                    productType.ModifiedDate = DateTime.Now;

                    // Attaching the posted object as Modified makes Entity Framework write every
                    // mapped column from it, not only the changed ones, and the six charge fields
                    // are reset to zero on every edit.
                    db.Entry(productType).State = EntityState.Modified;
                    await db.SaveChangesAsync();
                    return RedirectToAction("Index");
                }
                ViewBag.ProductCategoryID = new SelectList(db.ProductCategories, "ProductCategoryID", "Description", productType.ProductCategoryID);
                return View(productType);
            }
            catch (Exception)
            {
                throw;
            }

        }

        // POST: ProductTypes/Delete/5
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> DeleteConfirmed(long id)
        {
            // FindAsync returns null when no row has this key, which becomes a 404 instead of an
            // exception from Remove.
            ProductType productType = await db.ProductTypes.FindAsync(id);
            if (productType == null) return HttpNotFound();
            db.ProductTypes.Remove(productType);
            await db.SaveChangesAsync();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Disposes the context only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
