/*
 * Exercises the admin inspection flow against a database seeded for each test with one admin user,
 * one company, one product and that product's approval request. An inspector is offered through
 * the picker and then scheduled. The checklist and the scheduled list both read back that one
 * inspection. Each row carries an alias that the same list actions accept as an id to open the
 * product page. The tests also fix the failure answers for a missing alias, an alias the session
 * does not know, a mapped product that no longer exists, a product without a request and a date
 * that does not parse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class InspectionTests : DbTest
    {
        public InspectionTests()
        {
            // The approval request for cp1 is what lets scheduling succeed, since the later test
            // gets 404 for a product without one. insp1 is the only admin user, so the picker must
            // list exactly one entry.
            Execute("INSERT INTO AdminUsers (UserId, FirstName, LastName) VALUES ('insp1', 'Ngozi', 'Eze');" +
                "INSERT INTO Companies (UserId, CompanyName) VALUES ('comp1', 'Acme');" +
                "INSERT INTO CompanyProducts (CompanyProductID, CompanyID, ProductName, ProductCategoryID, ProductTypeID, DateCreated) VALUES ('cp1', 1, 'Cable', 1, 1, '2024-01-01');" +
                "INSERT INTO CompanyProductApprovalRequests (ApprovalRequestID, CompanyProductID, PaymentStatus) VALUES ('ar1', 'cp1', 1)");
        }

        /// <summary>
        /// Single throws on zero or several rows, so every caller must have scheduled exactly one
        /// inspection first; scheduled false reads the checklist and true the scheduled list.
        /// </summary>
        private static async Task<CompanyProductInspectionViewModel> Row(AdminController admin, bool scheduled)
        {
            var list = (ViewResult)(scheduled ? await admin.ScheduledInspectionList() : await admin.InspectionChecklist());
            return ((List<CompanyProductInspectionViewModel>)list.Model).Single();
        }

        [Fact]
        public async Task Inspection_picker_offers_the_admin_users_and_scheduling_adds_the_inspection_both_lists_show()
        {
            var picker = Assert.IsType<PartialViewResult>(Prepare(new AdminController()).SelectInspectorForInspection("cp1"));
            // Each item is joined as value then text, so the expected string is the user id
            // followed by first and last name; a second admin user would add a comma-separated
            // entry and fail the check.
            Assert.Equal("insp1 Ngozi Eze", string.Join(",", ((SelectList)picker.ViewBag.UserId).Select(x => x.Value + " " + x.Text)));

            // A successful schedule answers with JSON; the lists below are read through fresh
            // controllers, so what they show comes from the database and not from this call's
            // state.
            Assert.IsType<JsonResult>(await Prepare(new AdminController()).ScheduleForInspection("cp1", "insp1", "2024-05-01"));

            foreach (var scheduled in new[] { false, true })
            {
                var row = await Row(Prepare(new AdminController()), scheduled);
                // DateOfInspection is nullable and .Value throws if scheduling stored no date, so
                // this line checks both that the date was kept and its value.
                Assert.Equal("Cable Ngozi Eze 2024-05-01", row.ProductName + " " + row.InspectorFirstName + " " + row.InspectorLastName + " " + row.DateOfInspection.Value.ToString("yyyy-MM-dd"));
            }
        }

        [Theory]
        [InlineData(false, "")] // the inspection checklist: view InspectionCheckList, by the action's name
        [InlineData(true, "ScheduledInspection")] // the scheduled inspection list
        public async Task Inspection_list_alias_leads_to_the_product(bool scheduled, string viewName)
        {
            await Prepare(new AdminController()).ScheduleForInspection("cp1", "insp1", "2024-05-01");
            // The same controller must serve the list and the product page, because the alias
            // handed out in the row only resolves through the ProductIdentityTable held in that
            // controller's session.
            var admin = Prepare(new AdminController());
            var alias = (await Row(admin, scheduled)).CompanyProductIDAlias;

            var page = Assert.IsType<ViewResult>(scheduled ? await admin.ScheduledInspectionList(alias) : await admin.InspectionCheckList(alias));

            Assert.Equal(viewName, page.ViewName);
            Assert.Equal("Cable", ((CompanyProductViewModel)page.Model).ProductName);
        }

        [Theory]
        [InlineData(false, "inspectionchecklist")]
        [InlineData(true, "scheduledinspectionlist")]
        public async Task The_product_page_answers_400_without_an_alias_404_for_a_lost_product_and_sends_an_unknown_alias_to_the_list(bool scheduled, string list)
        {
            var admin = Prepare(new AdminController());
            // One delegate covers both product pages so every step below runs identically for the
            // checklist and the scheduled list.
            System.Func<string, Task<ActionResult>> page = id => scheduled ? admin.ScheduledInspectionList(id) : admin.InspectionCheckList(id);

            Assert.Equal(400, Assert.IsType<HttpStatusCodeResult>(await page(null)).StatusCode);
            // An alias absent from the session table is redirected to the list whose lowercase
            // action name the theory supplies.
            var back = Assert.IsType<RedirectToRouteResult>(await page("unknown"));
            Assert.Equal(list, back.RouteValues["action"]);
            Assert.Equal("", back.RouteValues["id"]); // not the unknown alias again
            // Mapping alias a to an id that no product row has lets the session lookup succeed and
            // the database lookup fail, which must give 404 and not a redirect.
            admin.Session["ProductIdentityTable"] = new Dictionary<string, string> { { "a", "gone" } };
            Assert.IsType<HttpNotFoundResult>(await page("a"));
        }

        [Fact]
        public async Task Scheduling_answers_404_for_a_product_without_request_400_for_a_bad_date_and_adds_nothing()
        {
            // Product none has no approval request; the cast fails if either call answers with
            // anything but a status code result.
            Assert.Equal(404, ((HttpStatusCodeResult)await Prepare(new AdminController()).ScheduleForInspection("none", "insp1", "2024-05-01")).StatusCode);
            Assert.Equal(400, ((HttpStatusCodeResult)await Prepare(new AdminController()).ScheduleForInspection("cp1", "insp1", "not a date")).StatusCode);
            // A fresh context reads the table itself, showing that neither refused call left an
            // inspection row behind.
            using (var db = new ApplicationContext())
                Assert.Empty(db.CompanyProductInspections);
        }

        [Fact]
        public async Task Pushinspectionlist_shows_the_signed_in_users_company_and_sends_a_user_without_one_to_login()
        {
            // Prepare with comp1 makes the signed-in user the owner of the seeded company, so the
            // view's model is that company; nocomp owns no company and is sent to the login action
            // of the admin controller.
            var view = Assert.IsType<ViewResult>(await Prepare(new AdminController(), "comp1").PushInspectionList(null));
            Assert.Equal("Acme", ((Company)view.Model).CompanyName);

            var login = Assert.IsType<RedirectToRouteResult>(await Prepare(new AdminController(), "nocomp").PushInspectionList(null));
            Assert.Equal("login admin", login.RouteValues["action"] + " " + login.RouteValues["controller"]);
        }
    }
}
