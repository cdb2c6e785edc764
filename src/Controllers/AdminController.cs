/*
 * Serves the admin pages of the product approval workflow: lists of approved requests with their
 * payment state, per-product detail pages, payment confirmation with an e-receipt record, and
 * inspection scheduling. The two list actions read the CompanyProductApprovalRequestViews
 * projection and store a dictionary from hashed alias to product ID in
 * Session["ProductIdentityTable"], each call replacing the table any earlier list left there.
 * Detail and write actions look up CompanyProducts and CompanyProductApprovalRequests by the raw
 * product ID string and take the first approval request found. Pages receive the route values and
 * the BaseUrl app setting through ViewBag.
 */
using Microsoft.AspNet.Identity;
using EvneVan.Web.CustomEnum;
using EvneVan.Web.Helpers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
        public async Task<ActionResult> PaymentConfirmationList()
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                // Unpaid requests sort ahead of paid ones because ordering is by the numeric
                // PaymentStatus ascending; within each status the newest PaymentDate comes first.
                var paymentConfirmations = await db.CompanyProductApprovalRequestViews.Where(x => x.ApprovalStatus == (int)ProductApprovalStatus.Approved).OrderBy(x => x.PaymentStatus).ThenByDescending(x => x.PaymentDate).ToListAsync();
                var model = new List<CompanyProductViewModel>();

                var dict = new Dictionary<string, string>();
                // The row index is mixed into each alias so that two rows with the same product ID
                // and creation time still hash to different keys.
                int identityTableNum = 0;
                foreach (var pc in paymentConfirmations)
                {
                    // The alias hashes the ID, the creation ticks divided by ten (integer
                    // division, so microseconds) and the index; for ID "abc", ticks
                    // 637000000000000000 and index 0 the input is "abc" + "63700000000000000" +
                    // "0". DateCreated here shows the payment date, or an empty string while none
                    // is set.
                    var cp = new CompanyProductViewModel()
                    {
                        CompanyProductID = pc.CompanyProductID,
                        CompanyProductIDAlias = new MD5Helper().GetHashedString(pc.CompanyProductID.ToString() + (pc.DateCreated.Ticks / 10).ToString() + identityTableNum),
                        DateCreated = pc.PaymentDate == null ? "" : pc.PaymentDate.Value.ToString("MMM dd, yyyy"),
                        ProductName = pc.ProductName,
                        Company = new Company() { CompanyID = pc.CompanyID, CompanyName = pc.CompanyName },
                        Status = pc.PaymentStatus,
                        ReferenceNumber = pc.ReferenceNumber
                    };
                    model.Add(cp);
                    // Dictionary.Add throws ArgumentException on a repeated alias, and the catch
                    // below rethrows it, so the whole page fails rather than dropping a row.
                    dict.Add(cp.CompanyProductIDAlias, cp.CompanyProductID);
                    identityTableNum++;
                }

                // The session holds only the rows of this latest listing.
                Session["ProductIdentityTable"] = dict;

                this.ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                this.ViewBag.Action = this.HttpContext.Request.RequestContext.RouteData.Values["action"];
                this.ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                // ToString() on a missing BaseUrl setting throws NullReferenceException, which the
                // catch rethrows.
                this.ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(model);
            }
            catch (Exception x)
            {
                throw;
            }
        }

        /// <summary>
        /// A null id gives 400; a missing product or approval request gives 404.
        /// FirstOrDefaultAsync has no ordering, so with several approval requests for one product
        /// the one shown is whichever the query returns first.
        /// </summary>
        public async Task<ActionResult> PaymentConfirmationDetails(string id)
        {
            try
            {
                if (id == null)
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                var product = await db.CompanyProducts.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                var approvalRequest = await db.CompanyProductApprovalRequests.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                if (product == null || approvalRequest == null)
                    return HttpNotFound();
                var model = new CompanyProductViewModel()
                {
                    CompanyProductID = product.CompanyProductID,
                    ProductName = product.ProductName,
                    DateCreated = product.DateCreated.ToString("MMM dd, yyyy"),
                    Manufacturer = product.Manufacturer,
                    Country = product.Country,
                    Destination = product.Destination,
                    CRInvoice = product.CRInvoice,
                    ReferenceNumber = approvalRequest.ReferenceNumber,
                    Remark = approvalRequest.Remark,
                };

                this.ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                this.ViewBag.Action = this.HttpContext.Request.RequestContext.RouteData.Values["action"];
                this.ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                this.ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(model);

            }
            catch (Exception x)
            {
                throw;
            }
        }

        /// <summary>
        /// Reached under the action name "confirm-payment", only by POST and only with a valid
        /// anti-forgery token.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken, ActionName("confirm-payment")]
        public async Task<ActionResult> ConfirmPayment(string id)
        {
            try
            {
                if (id == null)
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);

                var product = await db.CompanyProducts.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                if (product == null)
                    return new HttpStatusCodeResult(HttpStatusCode.NotFound);
                // Missing product and missing approval request both answer 404, checked in that
                // order.
                var approvalRequest = await db.CompanyProductApprovalRequests.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                if (approvalRequest == null)
                    return new HttpStatusCodeResult(HttpStatusCode.NotFound);
                // The request is forced to Approved and Paid and stamped with the server's local
                // time; marking the entry Modified saves every column of the request, not only
                // these three.
                approvalRequest.ApprovalStatus = (int)ProductApprovalStatus.Approved;
                approvalRequest.PaymentStatus = (int)PaymentStatus.Paid;
                approvalRequest.PaymentDate = DateTime.Now;
                db.Entry(approvalRequest).State = System.Data.Entity.EntityState.Modified;
                // The e-receipt gets a fresh GUID key and a URL ending in the approval request ID,
                // and is saved in the same SaveChangesAsync call as the status change.
                db.CompanyProductEReceipts.Add(new CompanyProductEReceipt() { EReceiptID = Guid.NewGuid().ToString(), CompanyProductApprovalRequestID = approvalRequest.ApprovalRequestID, DateCreated = DateTime.Now, EReceiptUrl = "http://edemandnote.example/ereceipt/" + approvalRequest.ApprovalRequestID });
                await db.SaveChangesAsync();
               
                // On success the client receives only the product name as JSON.
                return Json(new { result = product.ProductName }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception x)
            {

            }

            // Any exception from the lookups or the save is caught above and ends here, so
            // database errors also answer 404.
            return new HttpStatusCodeResult(HttpStatusCode.NotFound);
        }






        #region Approval
        public async Task<ActionResult> ApprovalChecklist()
        {
            try
            {
                Session["Module"] = "PRODUCTS";
                // Only requests that are both Approved and Paid appear, newest approval date
                // first.
                var checkList = await db.CompanyProductApprovalRequestViews.Where(x => x.ApprovalStatus == (int)ProductApprovalStatus.Approved && x.PaymentStatus == (int)PaymentStatus.Paid).OrderByDescending(x => x.ApprovalDate).ToListAsync();
                var model = new List<CompanyProductViewModel>();

                var dict = new Dictionary<string, string>();
                int identityTableNum = 0;
                foreach (var pc in checkList)
                {
                    var cp = new CompanyProductViewModel()
                    {
                        CompanyProductID = pc.CompanyProductID,
                        CompanyProductIDAlias = identityTableNum + new MD5Helper().GetHashedString(pc.CompanyProductID.ToString() + pc.DateCreated.ToLongTimeString()),
                        DateCreated = pc.PaymentDate.Value.ToString("MMM dd, yyyy"),
                        ProductName = pc.ProductName,
                        Company = new Company() { CompanyID = pc.CompanyID, CompanyName = pc.CompanyName },
                        Status = pc.PaymentStatus,
                        ReferenceNumber = pc.ReferenceNumber
                    };
                    model.Add(cp);
                    dict.Add(cp.CompanyProductIDAlias, cp.CompanyProductID);
                    identityTableNum++;
                }

                Session["ProductIdentityTable"] = dict;

                this.ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                this.ViewBag.Action = this.HttpContext.Request.RequestContext.RouteData.Values["action"];
                this.ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                this.ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(model);
            }
            catch (Exception x)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the full checklist page: product fields, the first approval request, the
        /// product's manufacturer details and items, and the standard check models of that request.
        /// Null id gives 400; a missing product or request gives 404.
        /// </summary>
        public async Task<ActionResult> ApprovalCheckDetails(string id)
        {
            try
            {
                if (id == null)
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);

                var product = await db.CompanyProducts.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                var approvalRequest = await db.CompanyProductApprovalRequests.Where(x => x.CompanyProductID == id).FirstOrDefaultAsync();
                if (product == null || approvalRequest == null)
                    return HttpNotFound();
                var approvedProducts = await db.ManufacturerDetails.Where(x => x.CompanyProductID == id).ToListAsync();
                var items = await db.Items.Where(x => x.CompanyProductID == id).ToListAsync();
                // This query must follow the null check because it uses the approval request's ID.
                var approvalModel = await db.CompanyProductStandardCheckModels.Where(x => x.ApprovalRequestID == approvalRequest.ApprovalRequestID).ToListAsync();
                var model = new CompanyProductViewModel()
                {
                    CompanyProductID = product.CompanyProductID,
                    Name = product.ProductName,
                    DateCreated = product.DateCreated.ToString("MMM dd, yyyy"),
                    Manufacturer = product.Manufacturer,
                    Country = product.Country,
                    Destination = product.Destination,
                    CRInvoice = product.CRInvoice,
                    ReferenceNumber = approvalRequest.ReferenceNumber,
                    Remark = approvalRequest.Remark,
                    ConfirmedPaymentDate = approvalRequest.PaymentDate?.ToString("MMM dd, yyyy"),
                    Items = items,
                    ApprovedProducts = approvedProducts,
                    ApprovalModel = approvalModel
                };

                this.ViewBag.Controller = this.HttpContext.Request.RequestContext.RouteData.Values["controller"];
                this.ViewBag.Action = this.HttpContext.Request.RequestContext.RouteData.Values["action"];
                this.ViewBag.Id = this.HttpContext.Request.RequestContext.RouteData.Values["id"];
                this.ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                return View(model);

            }
            catch (Exception x)
            {
                throw;
            }
        }


        #endregion

        #region Inspection

        /// <summary>
        /// Returns a partial view with an empty inspection model. The inspector list comes from
        /// AdminUserViews with UserId as value and Name as text; stored as ViewBag.UserId, MVC's
        /// DropDownList helper can pick it up for a field named UserId. The product ID is passed
        /// through ViewBag for the form to post back.
        /// </summary>
        public ActionResult SelectInspectorForInspection(string id)
        {
            this.ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
            var model = new CompanyProductInspection();
            ViewBag.UserId = new SelectList(db.AdminUserViews, "UserId", "Name");
            ViewBag.CompanyProductID = id;
            return PartialView(model);
        }



        /// <summary>
        /// The approval request is looked up before the date is parsed, so an unknown product gives
        /// 404 even when the date is also invalid.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ScheduleForInspection(string CompanyProductID, string InspectorID, string DateOfInspection)
        {
            try
            {
                var approvalRequest = await db.CompanyProductApprovalRequests.Where(x => x.CompanyProductID == CompanyProductID).FirstOrDefaultAsync();
                if (approvalRequest == null)
                    return new HttpStatusCodeResult(HttpStatusCode.NotFound);
                DateTime doi;
                // DateTime.TryParse uses the server's current culture, so the same text can parse
                // differently on differently configured servers; text that does not parse gives
                // 400.
                if (!DateTime.TryParse(DateOfInspection, out doi))
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                // The inspector ID is stored as posted, without a lookup against the admin users.
                db.CompanyProductInspections.Add(new CompanyProductInspection()
                {
                    InspectionID = Guid.NewGuid().ToString(),
                    CompanyProductApprovalRequestID = approvalRequest.ApprovalRequestID,
                    InspectorID = InspectorID,
                    DateCreated = DateTime.Now,
                    DateOfInspection = doi,
                });

                await db.SaveChangesAsync();

                // The JSON answer carries the approval request's payment date, which may be null.
                return Json(new { result = approvalRequest.PaymentDate }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception x)
            {

            }
            // Any exception, including a failed save, ends here and answers 404.
            return new HttpStatusCodeResult(HttpStatusCode.NotFound);
        }


        /// <summary>
        /// Builds the same empty inspection model and inspector dropdown as
        /// SelectInspectorForInspection but sets no BaseUrl in ViewBag.
        /// </summary>
        public ActionResult SelectReasonForDisapproval(string id)
        {
            var model = new CompanyProductInspection();
            ViewBag.UserId = new SelectList(db.AdminUserViews, "UserId", "Name");
            ViewBag.CompanyProductID = id;
            return PartialView(model);
        }

        #endregion
    }
}
