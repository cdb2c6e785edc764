/*
 * Drives the admin approval pages against one seeded company, Acme, with two products: Wire, whose
 * request r1 is unpaid with approval status 1, and Plug, whose request r2 is paid with approval
 * status 2. Each test builds an AdminController through Prepare and walks from a list page to its
 * detail page by the alias the list stored in that controller's session. It then checks the
 * product shown, the rows ConfirmPayment writes, or the status codes and redirects given for
 * missing and unknown ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class ApprovalPagesTests : DbTest
    {
        public ApprovalPagesTests()
        {
            // xUnit builds a new instance for every test, so each test starts from these seeded
            // rows in its own fresh database; company 1 and product type 1 are what both products
            // point at.
            Execute("INSERT INTO Companies (CompanyID, UserId, CompanyName, WareHouseAddress, DateCreated) VALUES (1, 'owner', 'Acme', 'Dock 4', '2024-01-01 00:00:00')");
            Execute("INSERT INTO ProductTypes (ProductTypeID, ProductCategoryID, Description) VALUES (1, 1, 'Cable')");
            Execute("INSERT INTO CompanyProducts (CompanyProductID, CompanyID, ProductName, ProductCategoryID, ProductTypeID, DateCreated) VALUES ('p1', 1, 'Wire', 1, 1, '2024-02-01 00:00:00'), ('p2', 1, 'Plug', 1, 1, '2024-02-02 00:00:00')");
            Execute("INSERT INTO CompanyProductApprovalRequests (ApprovalRequestID, CompanyProductID, ApprovalStatus, PaymentStatus, PaymentDate, ReferenceNumber, DateCreated) VALUES ('r1', 'p1', 1, 0, NULL, 'REF1', '2024-03-01 00:00:00'), ('r2', 'p2', 2, 1, '2024-03-02 00:00:00', 'REF2', '2024-03-01 00:00:00')");
        }

        // Lists a page, then opens the detail action by the alias the list stored, in the same session.
        private static async Task<CompanyProductViewModel> OpenByAlias(Task<ActionResult> list, System.Func<string, Task<ActionResult>> detail)
        {
            // Single both picks the alias and asserts that the list kept exactly one of the two
            // seeded products, so it also checks the page's filter.
            var rows = (List<CompanyProductViewModel>)Assert.IsType<ViewResult>(await list).Model;
            return (CompanyProductViewModel)Assert.IsType<ViewResult>(await detail(rows.Single().CompanyProductIDAlias)).Model;
        }

        /// <summary>
        /// Joins name and reference so one equality checks both, e.g. Wire with REF1 gives "Wire
        /// REF1".
        /// </summary>
        private static string Shown(CompanyProductViewModel product) { return product.ProductName + " " + product.ReferenceNumber; }

        [Fact]
        public async Task Payment_confirmation_lists_shows_and_confirm_payment_marks_paid_with_one_e_receipt()
        {
            var admin = Prepare(new AdminController());
            Assert.Equal("Wire REF1", Shown(await OpenByAlias(admin.PaymentConfirmationList(), admin.paymentconfirmationview)));
            // The details page takes the raw product id rather than an alias.
            Assert.Equal("REF1", ((CompanyProductViewModel)Assert.IsType<ViewResult>(await admin.PaymentConfirmationDetails("p1")).Model).ReferenceNumber);

            // A fresh controller has an empty session, so ConfirmPayment finds the product by its
            // id alone; the JSON it returns mentions the product name.
            var json = Assert.IsType<JsonResult>(await Prepare(new AdminController()).ConfirmPayment("p1"));
            Assert.Contains("Wire", json.Data.ToString());
            using (var db = new ApplicationContext())
            {
                // Paying r1 moves its PaymentStatus from 0 to 1 and writes an e-receipt pointing
                // at r1; Single fails if no receipt or more than one is written.
                Assert.Equal(1, db.CompanyProductApprovalRequests.Single(x => x.ApprovalRequestID == "r1").PaymentStatus);
                Assert.Equal("r1", db.CompanyProductEReceipts.Single().CompanyProductApprovalRequestID);
            }
        }

        [Fact]
        public async Task Approval_checklist_leads_to_the_paid_product()
        {
            // Marks r1 paid as well; r2 was already paid, yet the checklist must list only Wire,
            // which the Single in OpenByAlias enforces.
            Execute("UPDATE CompanyProductApprovalRequests SET PaymentStatus = 1, PaymentDate = '2024-03-03 00:00:00' WHERE ApprovalRequestID = 'r1'");
            var admin = Prepare(new AdminController());
            Assert.Equal("Wire REF1", Shown(await OpenByAlias(admin.ApprovalChecklist(), admin.Approved)));
            Assert.Equal("Wire", ((CompanyProductViewModel)Assert.IsType<ViewResult>(await admin.ApprovalCheckDetails("p1")).Model).Name);
        }

        [Fact]
        public async Task Disapproved_list_leads_to_the_disapproved_product()
        {
            var admin = Prepare(new AdminController());
            // Of the two seeded products only Plug, from request r2, may be listed.
            Assert.Equal("Plug REF2", Shown(await OpenByAlias(admin.DisapprovedProducts(), admin.Disapproved)));
        }

        [Fact]
        public async Task Pending_product_pages_show_the_product_by_alias_and_by_id()
        {
            var admin = Prepare(new AdminController());
            Assert.Equal("Wire REF1", Shown(await OpenByAlias(admin.PaymentConfirmationList(), admin.pendingproducts)));
            // PendingProduct answers with a partial view and opens Plug by its raw id, though p2
            // was never listed here.
            Assert.Equal("REF2", ((CompanyProductViewModel)Assert.IsType<PartialViewResult>(await admin.PendingProduct("p2")).Model).ReferenceNumber);
            Assert.IsType<PartialViewResult>(await admin.PendingProductProcessDeclaration());
        }

        [Fact]
        public void Reason_pickers_carry_the_product_id()
        {
            var admin = Prepare(new AdminController());
            // The pickers are synchronous and pass the id to their partial views through ViewBag.
            Assert.Equal("p1", Assert.IsType<PartialViewResult>(admin.SelectReasonForApproval("p1")).ViewBag.CompanyProductID);
            Assert.Equal("p1", Assert.IsType<PartialViewResult>(admin.SelectReasonForDisapproval("p1")).ViewBag.CompanyProductID);
        }

        [Fact]
        public async Task Companies_stores_aliases_that_pendingcompany_opens_with_the_owner_and_products()
        {
            var admin = Prepare(new AdminController());
            var rows = (List<CompanyViewModel>)Assert.IsType<ViewResult>(await admin.Companies()).Model;
            var company = (CompanyViewModel)Assert.IsType<ViewResult>(await admin.PendingCompany(rows.Single().CompanyIDAlias)).Model;
            Assert.Equal("owner", company.UserId);
            // The order matters to this equality: Plug must come before Wire.
            Assert.Equal(new[] { "Plug", "Wire" }, company.CompanyProducts.Select(x => x.ProductName));
        }

        [Fact]
        public async Task Without_an_id_details_answer_400_and_an_unknown_alias_or_product_goes_back()
        {
            var admin = Prepare(new AdminController());
            // Each call starts its task while the array is built, before the loop awaits it; every
            // one must answer 400 when given no id.
            foreach (var page in new[] { admin.PaymentConfirmationDetails(null), admin.ConfirmPayment(null), admin.ApprovalCheckDetails(null), admin.paymentconfirmationview(null),
                admin.Approved(null), admin.Disapproved(null), admin.PendingCompany(null), admin.pendingproducts(null), admin.PendingProduct(null) })
                Assert.Equal(400, Assert.IsType<HttpStatusCodeResult>(await page).StatusCode);

            Assert.Equal("companies", Assert.IsType<RedirectToRouteResult>(await admin.PendingCompany("nope")).RouteValues["action"]);
            // Lists the checklist first so the session holds its alias table; the unknown alias
            // "nope" then sends Approved back to approvalchecklist.
            await admin.ApprovalChecklist();
            Assert.Equal("approvalchecklist", Assert.IsType<RedirectToRouteResult>(await admin.Approved("nope")).RouteValues["action"]);
            Assert.Equal("reports", Assert.IsType<RedirectToRouteResult>(await admin.pendingproducts("nope")).RouteValues["action"]);
            // Unlike the alias pages, an unknown product id in ConfirmPayment gives 404 rather
            // than a redirect.
            Assert.Equal(404, Assert.IsType<HttpStatusCodeResult>(await admin.ConfirmPayment("nope")).StatusCode);
        }
    }
}
