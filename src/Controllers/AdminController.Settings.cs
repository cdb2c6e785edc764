/*
 * Serves the settings-area admin actions for product types and email templates, all through the
 * shared db context that Dispose releases when the controller is disposed. Read actions take a
 * nullable id, answer 400 when it is missing and 404 when no row matches, and otherwise render the
 * row. Posted creates and edits check ModelState and save through the context, then redirect or
 * re-render. The email template forms get a module drop-down built from the values of
 * EmailTemplateModuleEnum.
 */
using EvneVan.Web.CustomEnum;
using EvneVan.Web.Models;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditProductType(ProductType productType)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Only the fields copied below change on the tracked row; any other column
                    // keeps its stored value. If no row matches, the answer is 404.
                    var existing = await db.ProductTypes.Where(x => x.ProductTypeID == productType.ProductTypeID).FirstOrDefaultAsync();
                    if (existing == null)
                        return HttpNotFound();
                    existing.ModifiedBy = "";
                    // DateTime.Now stores the server's local time, not UTC.
                    existing.ModifiedDate = DateTime.Now;
                    existing.ProductCategoryID = productType.ProductCategoryID;
                    existing.Description = productType.Description;
                    existing.ExpectedRegistrationInterval = productType.ExpectedRegistrationInterval;
                    existing.ServiceCharge = productType.ServiceCharge;
                    existing.Status = productType.Status;
                    await db.SaveChangesAsync();
                }
            }
            catch (Exception)
            {
                throw;
            }
            // The redirect happens the same way whether the save succeeded or the model was invalid.
            return RedirectToAction("Index", "ProductTypes");
        }


        /// <summary>
        /// Only reads: returns 400 for a missing id and 404 for an unknown one, otherwise renders
        /// the product type; nothing is removed by this action.
        /// </summary>
        public async Task<ActionResult> DeleteProductType(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            // FindAsync first checks entities the context already tracks and queries the database
            // only if none matches the key.
            var productType = await db.ProductTypes.FindAsync(id);
            if (productType == null)
            {
                return HttpNotFound();
            }
            return View(productType);
        }

        public async Task<ActionResult> EmailTemplates()
        {
            try
            {
                // Marks the current module in session and passes the route's controller, action
                // and id values to the view through ViewBag.
                Session["Module"] = "SETTINGS";
                ViewBag.Controller = HttpContext.Request.RequestContext.RouteData.Values["controller"];
                ViewBag.Action = HttpContext.Request.RequestContext.RouteData.Values["action"];
                ViewBag.Id = HttpContext.Request.RequestContext.RouteData.Values["id"];
                int skip = 0;
                int take = 30;
                // With skip fixed at 0 and take at 30, this always shows the first page: the 30
                // templates with the highest EmailTemplateID, so IDs 1 to 45 would show 45 down to
                // 16.
                var templates = await db.EmailTemplates.OrderByDescending(x => x.EmailTemplateID).Skip(skip).Take(take).ToListAsync();
                return View(templates);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ActionResult> EmailTemplateDetails(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var template = await db.EmailTemplates.FindAsync(id);
            if (template == null)
            {
                return HttpNotFound();
            }
            return View(template);
        }

        public ActionResult CreateEmailTemplate()
        {
            return PartialView();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CreateEmailTemplate(EmailTemplate emailTemplate)
        {
            try
            {
                // Collects every value of EmailTemplateModuleEnum in declaration order.
                var enumValuesEnum = (from EmailTemplateModuleEnum e in Enum.GetValues(typeof(EmailTemplateModuleEnum))
                                      select e).ToList();
                var enumList = (from e in enumValuesEnum
                                select new { ID = (int)e, Title = e.GetDescription() });
                if (ModelState.IsValid)
                {
                    // Add queues an insert that SaveChangesAsync writes; an invalid model skips
                    // both and nothing is stored.
                    db.EmailTemplates.Add(emailTemplate);
                    await db.SaveChangesAsync();
                }
                ViewBag.Module = new SelectList(enumList.ToList(), "ID", "Title");
            }
            catch (Exception)
            {
                throw;
            }
            // The redirect to the template list happens whether or not the model was valid.
            return RedirectToAction("emailtemplates", "admin");
        }

        public async Task<ActionResult> EditEmailTemplate(long? id)
        {
            // The module list is built before the id check, so it is computed even when the answer
            // is 400 or 404.
            var enumValuesEnum = (from EmailTemplateModuleEnum e in Enum.GetValues(typeof(EmailTemplateModuleEnum))
                                  select e).ToList();
            var enumList = (from e in enumValuesEnum
                            select new { ID = (int)e, Title = e.GetDescription() });
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var template = await db.EmailTemplates.Where(x => x.EmailTemplateID == id).FirstOrDefaultAsync();
            if (template == null)
            {
                return HttpNotFound();
            }
            // The select list uses ID as each option's value and Title as its text, feeding the
            // form's Module field.
            ViewBag.Module = new SelectList(enumList.ToList(), "ID", "Title");
            return PartialView(template);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditEmailTemplate(EmailTemplate emailTemplate)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Marking the whole entity Modified writes every mapped column from the posted
                    // values. Columns not posted are overwritten with their defaults.
                    db.Entry(emailTemplate).State = EntityState.Modified;
                    await db.SaveChangesAsync();
                }
                // Returns the full view, not the partial used by the GET, with the posted model,
                // both after a save and when validation fails.
                return View(emailTemplate);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ActionResult> DeleteEmailTemplate(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var template = await db.EmailTemplates.FindAsync(id);
            if (template == null)
            {
                return HttpNotFound();
            }
            return View(template);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the context shared by every action in this controller; no action can
                // use db after this runs.
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
