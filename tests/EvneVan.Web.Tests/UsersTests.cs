/*
 * Integration tests for the user screens, running UsersController and UserManagementController
 * against a real database that each test seeds with raw SQL. Each test checks both the action
 * result and the rows left behind. Every call gets a controller freshly wrapped by Prepare. A
 * controller instance is reused only where its request values or model state were set up first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class UsersTests : DbTest
    {
        /// <summary>
        /// Opens its own context so the count sees committed rows rather than a controller's
        /// tracked entities. Single throws unless the query yields exactly one value.
        /// </summary>
        static int Count(string sql)
        {
            using (var db = new ApplicationContext())
                return db.Database.SqlQuery<int>(sql).Single();
        }

        [Fact]
        public async Task A_user_created_with_a_role_is_listed_in_index()
        {
            var done = Assert.IsType<RedirectToRouteResult>(await Prepare(new UsersController()).Create(
                new AdminUserView { FirstName = "Ada", LastName = "Obi", Email = "ada@x.test", PFNumber = "PF1", RoleId = "2" }));
            Assert.Equal("Index", done.RouteValues["action"]);

            var view = Assert.IsType<ViewResult>(await Prepare(new UsersController()).Index());
            // Assert.Single also proves that Create added exactly one admin user.
            var user = Assert.Single((List<AdminUserView>)view.Model);
            Assert.Equal(new[] { "Ada Obi", "ada@x.test", "PF1", "Super Administrator" }, new[] { user.Name, user.Email, user.PFNumber, user.RoleName });
        }

        [Fact]
        public async Task Create_saves_nothing_when_the_form_is_invalid_or_the_save_fails()
        {
            var invalid = Prepare(new UsersController());
            invalid.ModelState.AddModelError("Email", "required");
            // Even with a model error, Create answers with a redirect instead of showing the form
            // again.
            Assert.IsType<RedirectToRouteResult>(await invalid.Create(new AdminUserView { Email = "a@x.test", RoleId = "2" }));
            // With no RoleId the save throws. The count below then demands that neither call left
            // a row in AspNetUsers.
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new UsersController()).Create(new AdminUserView { Email = "b@x.test" }));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM AspNetUsers"));
        }

        [Fact]
        public async Task Edit_saves_the_posted_user_keeping_its_creation_date_shows_it_again_when_invalid_and_fails_for_an_unknown_one()
        {
            Execute("INSERT INTO AdminUsers (Id, UserId, FirstName, DateCreated) VALUES (1, 'u1', 'Ada', '2024-01-01 00:00:00')");
            // The posted user has no DateCreated, so the SQL check below proves the stored
            // creation value was kept while DateEdited was stamped.
            var user = new AdminUser { Id = 1, UserId = "u1", FirstName = "Eve", LastName = "Obi" };
            Assert.IsType<RedirectToRouteResult>(await Prepare(new UsersController()).Edit(user));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM AdminUsers WHERE FirstName = 'Eve' AND LastName = 'Obi' AND DateCreated = '2024-01-01 00:00:00' AND DateEdited > '2026'"));

            var invalid = Prepare(new UsersController());
            invalid.ModelState.AddModelError("Id", "bad");
            // The very same instance posted in comes back as the view model.
            Assert.Same(user, Assert.IsType<ViewResult>(await invalid.Edit(user)).Model);
            // Id 9 was never seeded, so saving it must throw.
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new UsersController()).Edit(new AdminUser { Id = 9, FirstName = "Gone" }));
        }

        [Fact]
        public async Task Details_and_edit_answer_400_without_an_id_and_404_for_an_unknown_one()
        {
            var users = Prepare(new UsersController());
            Assert.Equal(400, Assert.IsType<HttpStatusCodeResult>(await users.Details(null)).StatusCode);
            Assert.IsType<HttpNotFoundResult>(await users.Details(9));
            Assert.Equal(400, Assert.IsType<HttpStatusCodeResult>(await users.Edit((long?)null)).StatusCode);
            Assert.IsType<HttpNotFoundResult>(await users.Edit(9));
            // This controller answers a missing id with its "Error" view instead of a 400 status.
            Assert.Equal("Error", Assert.IsType<ViewResult>(Prepare(new UserManagementController(new ApplicationContext())).Details(null)).ViewName);
        }

        [Fact]
        public void Viewlist_searches_sorts_and_pages_the_users_with_their_roles()
        {
            Execute("INSERT INTO AspNetUsers (Id, UserName) VALUES ('1', 'ann'), ('2', 'bea'), ('3', 'cid');" +
                    "INSERT INTO AspNetUserRoles (UserId, RoleId) VALUES ('1', '2'), ('1', '3')");
            var list = Prepare(new UserManagementController(new ApplicationContext()));
            var request = ((FakeRequest)list.Request).Values;
            // Worked trace: the search "a" matches ann and bea, which gives 2 filtered out of 3.
            // Sorting by Username descending gives bea, ann. Then start 1 with length 1 skips bea
            // and returns only ann.
            request["start"] = "1"; request["length"] = "1"; request["search[value]"] = "a"; request["draw"] = "4";
            request["order[0][column]"] = "0"; request["order[0][dir]"] = "desc"; request["columns[0][name]"] = "Username";

            var json = JObject.FromObject(((JsonResult)list.ViewList()).Data);

            // draw is echoed back as the string that was sent, while both counts come back as
            // numbers.
            Assert.Equal(new object[] { "4", 3, 2 }, new object[] { (string)json["draw"], (int)json["recordsTotal"], (int)json["recordsFiltered"] });
            var row = Assert.Single(json["data"]);
            Assert.Equal("ann", (string)row["Username"]);
            // A user's role names come back as one comma-joined string, and roles '3' and '2'
            // appear in this order.
            Assert.Equal("Can Audit Request,Super Administrator", (string)row["Role"]);
        }

        [Fact]
        public void A_role_is_assigned_then_removed()
        {
            // Registers ApplicationUserManager.Create as a per-context factory on the OWIN context
            // before any role call runs.
            OwinContext.CreatePerOwinContext(ApplicationUserManager.Create);
            Execute("INSERT INTO AspNetUsers (Id, UserName) VALUES ('u1', 'ann')");
            var roles = Prepare(new UserManagementController(new ApplicationContext()));
            const string has = "SELECT COUNT(*) FROM AspNetUserRoles WHERE UserId = 'u1' AND RoleId = '8'";

            // The role is named "Test Role", and the check below confirms it is stored under
            // RoleId '8'.
            Assert.Equal("success", roles.AssignUserRole("u1", "Test Role").Data);
            Assert.Equal(1, Count(has));
            Assert.Equal("success", roles.RemoveUserRole("u1", "Test Role").Data);
            Assert.Equal(0, Count(has));
        }

        [Fact]
        public void Updateroles_finds_the_staff_by_email_and_adds_the_chosen_role()
        {
            OwinContext.CreatePerOwinContext(ApplicationUserManager.Create);
            Execute("INSERT INTO AspNetUsers (Id, UserName, Email) VALUES ('u1', 'ann', 'ann@x.test')");
            // With no role name, the second argument is used as an email. The partial view carries
            // the matched user id and the full list of eight roles.
            var found = Assert.IsType<PartialViewResult>(Prepare(new UserManagementController(new ApplicationContext())).UpdateRoles(null, "ann@x.test"));
            Assert.Equal("u1", found.ViewBag.staff);
            Assert.Equal(8, ((List<AspNetRole>)found.Model).Count);

            // With a role name present, the second argument is taken as the user id and that role
            // is added.
            Prepare(new UserManagementController(new ApplicationContext())).UpdateRoles("Test Role", "u1");
            Assert.Equal(1, Count("SELECT COUNT(*) FROM AspNetUserRoles WHERE UserId = 'u1' AND RoleId = '8'"));
        }
    }
}
