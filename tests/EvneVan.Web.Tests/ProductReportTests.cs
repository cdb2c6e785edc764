/*
 * Covers the admin product actions for a company user: creating, editing and deleting a product,
 * and the report lists that pick products by status, age or generated documents. Each test starts
 * from one company owned by u1 and one product type in category 1 with a 12-month expected
 * registration interval. The Product helper writes further products straight into the table with a
 * chosen status, creation time and demand-note flag. Listed reduces a report's model to product
 * names, so each filter is compared as a plain sequence.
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
    public class ProductReportTests : DbTest
    {
        public ProductReportTests()
        {
            // As the first company row it takes id 1, which the Product helper writes as CompanyID
            // for every product.
            Execute("INSERT INTO Companies (UserId, CompanyName) VALUES ('u1', 'Acme')");
            // The renewal test depends on the interval of 12: it dates products 13 and 11 months
            // back to fall on either side of it.
            Execute("INSERT INTO ProductTypes (ProductCategoryID, Description, ExpectedRegistrationInterval) VALUES (1, 'Soap', 12)");
        }

        /// <summary>
        /// created is spliced in as raw SQL, so the default is the SQLite expression for the
        /// current time and a literal date must bring its own quotes, as '2024-01-01 00:00:00'
        /// does; id serves as both key and product name.
        /// </summary>
        static void Product(string id, int status, string created = "datetime('now')", int demandNote = 0)
        {
            Execute($"INSERT INTO CompanyProducts (CompanyProductID, CompanyID, ProductName, ProductCategoryID, ProductTypeID, Status, IsDemandNoteGenerated, DateCreated) VALUES ('{id}', 1, '{id}', 1, 1, {status}, {demandNote}, {created})");
        }

        /// <summary>
        /// The casts throw if the action returns another result or model type, so a report that
        /// changes its view model fails here rather than in an assertion.
        /// </summary>
        static async Task<IEnumerable<string>> Listed(Task<ActionResult> action)
        {
            return ((List<CompanyProductViewModel>)((ViewResult)await action).Model).Select(x => x.ProductName);
        }

        [Fact]
        public async Task A_company_user_creates_a_product_that_reports_lists_and_then_opens_by_its_alias()
        {
            // The create form lists the product types, and only the seeded one exists.
            var form = Assert.IsType<PartialViewResult>(await Prepare(new AdminController(), "u1").CreateProduct());
            Assert.Equal("Soap", ((List<ProductType>)form.ViewBag.ProductTypes).Single().Description);

            var admin = Prepare(new AdminController(), "u1");
            // The first product created by this controller redirects to Reports, whose single row
            // must join the product to the user's company.
            var done = (RedirectToRouteResult)await admin.CreateProduct(new CompanyProduct { ProductName = "Cable", ProductCategoryID = 1, ProductTypeID = 1 });
            Assert.Equal("Reports", done.RouteValues["action"]);
            Assert.Equal("Cable Acme", ((List<CompanyProductViewModel>)((ViewResult)await admin.Reports()).Model).Select(x => x.ProductName + " " + x.Company.CompanyName).Single());

            // The second product, from the same controller, redirects to pendingproducts with an
            // alias as its id rather than the product id.
            var next = (RedirectToRouteResult)await admin.CreateProduct(new CompanyProduct { ProductName = "Paint", ProductCategoryID = 1, ProductTypeID = 1 });
            Assert.Equal("pendingproducts", next.RouteValues["action"]);
            // The alias resolves through the session table to the real key, and that key must find
            // the saved row.
            var id = ((Dictionary<string, string>)admin.Session["ProductIdentityTable"])[(string)next.RouteValues["id"]];
            using (var db = new ApplicationContext())
                Assert.Equal("Paint", db.CompanyProducts.Find(id).ProductName);
        }

        [Fact]
        public async Task Createproduct_answers_404_for_a_user_without_a_company_and_fails_when_the_save_fails()
        {
            // A user with no company gets 404 before anything is written.
            Assert.IsType<HttpNotFoundResult>(await Prepare(new AdminController(), "nobody").CreateProduct(new CompanyProduct { ProductName = "Cable" }));
            // The trigger aborts every insert into CompanyProducts, so the save fails; the action
            // must let the exception escape, and the table stays empty.
            Execute("CREATE TRIGGER refuse BEFORE INSERT ON CompanyProducts BEGIN SELECT RAISE(ABORT, 'refused'); END");
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new AdminController(), "u1").CreateProduct(new CompanyProduct { ProductName = "Cable", ProductCategoryID = 1, ProductTypeID = 1 }));
            using (var db = new ApplicationContext())
                Assert.Empty(db.CompanyProducts);
        }

        [Fact]
        public async Task Editproduct_offers_the_types_of_the_products_category_and_saves_the_posted_product_whole()
        {
            Product("p1", 1, "'2024-01-01 00:00:00'");
            // The second category's type becomes row 2, and the product is moved into category 2
            // with type 2, so the edit form must offer only that category's types.
            Execute("INSERT INTO ProductCategories (ProductCategoryID, Description, DateCreated) VALUES (2, 'Paints', '2024-01-01'); INSERT INTO ProductTypes (ProductCategoryID, Description) VALUES (2, 'Gloss'); UPDATE CompanyProducts SET ProductCategoryID = 2, ProductTypeID = 2");
            var page = (ViewResult)await Prepare(new AdminController(), "u1").EditProduct("p1");
            // Here ViewBag.ProductTypes is an IQueryable, while the create form uses a List;
            // casting to the other type would throw.
            Assert.Equal("Gloss", ((IQueryable<ProductType>)page.ViewBag.ProductTypes).Single().Description);
            var shown = (CompanyProduct)page.Model;
            var posted = new CompanyProduct { CompanyProductID = shown.CompanyProductID, CompanyID = shown.CompanyID, ProductName = "Renamed", ProductCategoryID = 2, ProductTypeID = shown.ProductTypeID, Status = shown.Status, DateCreated = shown.DateCreated };
            // The post comes from a controller with no signed-in user, and the stored row takes
            // the posted values as given before the redirect to Index.
            Assert.Equal("Index", ((RedirectToRouteResult)await Prepare(new AdminController()).EditProduct(posted)).RouteValues["action"]);
            using (var db = new ApplicationContext())
            {
                var saved = db.CompanyProducts.Find("p1");
                // The boxed types must match as well as the values: Status is read as int, and
                // CompanyID and ProductTypeID as long.
                Assert.Equal(new object[] { "Renamed", 1, 1L, 2L }, new object[] { saved.ProductName, saved.Status, saved.CompanyID, saved.ProductTypeID });
                // The posted DateCreated of 2024 is stored as sent rather than replaced by the
                // time of the edit.
                Assert.Equal(2024, saved.DateCreated.Year);
            }
        }

        [Fact]
        public async Task Edit_and_delete_answer_a_missing_or_unknown_id_and_edit_shows_an_invalid_post_again()
        {
            Product("p1", 0);
            var admin = Prepare(new AdminController());
            // The cast to string picks the id overload of EditProduct rather than the one taking a
            // CompanyProduct.
            Assert.Equal(400, ((HttpStatusCodeResult)await admin.EditProduct((string)null)).StatusCode);
            Assert.IsType<HttpNotFoundResult>(await admin.EditProduct("nope"));
            Assert.Equal(400, ((HttpStatusCodeResult)await admin.DeleteProduct(null)).StatusCode);
            Assert.IsType<HttpNotFoundResult>(await admin.DeleteProduct("nope"));
            Assert.Equal("p1", ((CompanyProduct)((ViewResult)await admin.DeleteProduct("p1")).Model).ProductName);

            // A model error makes the posted product invalid, so the action shows the view again
            // instead of saving.
            admin.ModelState.AddModelError("ProductTypeID", "required");
            Assert.IsType<ViewResult>(await admin.EditProduct(new CompanyProduct { CompanyProductID = "p1" }));
        }

        [Fact]
        public async Task Dueforapproval_lists_the_products_in_progress_only()
        {
            // Statuses 0, 1 and 2 go in, and only status 1 may come out.
            Product("pending", 0); Product("inprogress", 1); Product("approved", 2);
            Assert.Equal(new[] { "inprogress" }, await Listed(Prepare(new AdminController(), "u1").DueForApproval()));
        }

        [Fact]
        public async Task Defaulterslist_lists_the_pending_products_only()
        {
            Product("pending", 0); Product("inprogress", 1);
            Assert.Equal(new[] { "pending" }, await Listed(Prepare(new AdminController(), "u1").DefaultersList()));
        }

        [Fact]
        public async Task Dueforrenewal_lists_the_products_whose_renewal_date_has_come()
        {
            // With the 12-month interval, a product created 13 months ago is due and one created
            // 11 months ago is not.
            Product("past", 2, "datetime('now', '-13 months')"); Product("tocome", 2, "datetime('now', '-11 months')");
            Assert.Equal(new[] { "past" }, await Listed(Prepare(new AdminController(), "u1").DueForRenewal()));
        }

        [Fact]
        public async Task Generated_demand_notes_and_e_receipts_list_their_rows()
        {
            // Only noted is flagged as having a demand note, so it alone of the two requests
            // should be listed; plain gets the e-receipt below.
            Product("noted", 1, demandNote: 1); Product("plain", 1);
            Execute("INSERT INTO CompanyProductApprovalRequests (ApprovalRequestID, CompanyProductID, ReferenceNumber) VALUES ('r1', 'noted', 'REF1'), ('r2', 'plain', 'REF2')");
            // The insert has no column list, so its values follow the table's column order:
            // receipt id, request id, link, time.
            Execute("INSERT INTO CompanyProductEReceipts VALUES ('e1', 'r2', 'http://x/e1', datetime('now'))");
            var admin = Prepare(new AdminController(), "u1");
            Assert.Equal("REF1", ((List<CompanyProductDemandNoteView>)((ViewResult)await admin.GeneratedDemandNotes()).Model).Single().ReferenceNumber);
            Assert.Equal("e1", ((List<CompanyProductEReceiptView>)((ViewResult)await admin.GeneratedEReceipts()).Model).Single().EReceiptID);
        }

        [Fact]
        public async Task The_reports_fail_when_they_cannot_be_built()
        {
            // Without Prepare the controller lacks what the reports need to run, so each one must
            // fail.
            var admin = new AdminController();
            // All six tasks are created before the loop and the assertion awaits each, so every
            // failure must surface through its task.
            foreach (var report in new[] { admin.Reports(), admin.DueForApproval(), admin.DueForRenewal(), admin.DefaultersList(), admin.GeneratedDemandNotes(), admin.GeneratedEReceipts() })
                await Assert.ThrowsAnyAsync<System.Exception>(() => report);
        }
    }
}
