/*
 * Requests pages from a running server at the BaseUrl setting and writes the rows those pages need
 * straight into that server's database. Every check therefore runs through real routing, views and
 * antiforgery handling. Each instance keys its rows by a fresh GUID, which keeps runs apart in a
 * database that outlives the tests.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using EvneVan.Web.Models;
using Xunit;

namespace EvneVan.Web.Tests
{
    /// <summary>
    /// Pages as the server that test.sh starts renders them (at the BaseUrl setting), with the rows they show written
    /// to that server's own database in src/App_Data.
    /// </summary>
    public class StartedServerTests
    {
        static readonly string Server = ConfigurationManager.AppSettings["BaseUrl"];
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own key and its own
        /// rows.
        /// </summary>
        readonly string key = Guid.NewGuid().ToString("N");

        public StartedServerTests()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs parent folders from the output folder until one holds src/App_Data; TrimEnd
            // is needed because GetDirectoryName of a path ending in a slash only strips that
            // slash.
            while (!Directory.Exists(Path.Combine(folder, "src", "App_Data")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            // Pointing DataDirectory at the server's folder makes ApplicationContext in this
            // process open the same database the server reads.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(folder, "src", "App_Data"));
        }

        /// <summary>
        /// WebClient throws WebException on an error status, which the payment test uses to read
        /// the 404.
        /// </summary>
        static string Get(string path) { using (var web = new WebClient()) return web.DownloadString(Server + path); }

        [Fact]
        public void The_menu_opens_the_inspection_lists_from_a_page_with_an_id()
        {
            // A page whose URL has an id shows that the menu links are rooted at /Admin rather
            // than relative to the current path.
            var page = Get("/home/index/5");
            Assert.Contains("href=\"/Admin/InspectionChecklist\"", page);
            Assert.Contains("href=\"/Admin/ScheduledInspectionList\"", page);
        }

        [Fact]
        public void Payment_is_confirmed_by_a_form_post_with_a_token_and_a_get_changes_nothing()
        {
            // The key serves as both product id and approval request id, so the confirmation pages
            // are addressed by it.
            DbTest.Execute("INSERT INTO CompanyProducts (CompanyProductID, CompanyID, ProductName, ProductCategoryID, ProductTypeID, DateCreated) VALUES (@p0, 1, 'Wire', 1, 1, '2024-01-01'); INSERT INTO CompanyProductApprovalRequests (ApprovalRequestID, CompanyProductID) VALUES (@p0, @p0)", key);
            var page = Get("/admin/paymentconfirmationdetails/" + key);
            Assert.Contains("<form action=\"/Admin/confirm-payment/" + key + "\" method=\"post\"><input name=\"__RequestVerificationToken\"", page);
            // A GET to the confirm route must answer 404 instead of confirming.
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)Assert.Throws<WebException>(() => Get("/admin/confirm-payment/" + key)).Response).StatusCode);
            using (var db = new ApplicationContext())
                Assert.Equal(0, db.CompanyProductApprovalRequests.Find(key).PaymentStatus);
        }

        [Fact]
        public void A_brand_page_names_the_brands_business_type()
        {
            // The page must show the stored BusinessType 4 as Manufacturer, not as the number.
            DbTest.Execute("INSERT INTO CompanyProductBrands (CompanyProductID, CompanyProductBrandDocumentID, BrandName, ProductTypeID, BusinessType, Status, DateCreated, LastModifiedDate) VALUES (@p0, @p0, 'Acme', 1, 4, 1, '2024-01-01', '2024-01-01')", key);
            long id;
            using (var db = new ApplicationContext())
                id = db.CompanyProductBrands.Single(x => x.CompanyProductID == key).CompanyProductBrandID;
            Assert.Contains("<td>BusinessType</td><td>Manufacturer</td>", Get("/companyproductbrands/details/" + id));
        }

        [Fact]
        public void The_addrole_form_adds_the_role_to_the_user_and_the_user_edit_form_has_no_date_boxes()
        {
            DbTest.Execute("INSERT INTO AspNetUsers (Id, UserName) VALUES (@p0, 'ann'); INSERT INTO AdminUsers (UserId, FirstName, DateCreated) VALUES (@p0, 'Ann', '2024-01-01')", key);
            // The form's action is read from the rendered page rather than hard-coded, so the post
            // goes wherever the form sends it.
            var action = Regex.Match(Get("/usermanagement/addrole"), "<form action=\"([^\"]+)\"").Groups[1].Value;
            using (var web = new WebClient())
                web.UploadValues(Server + action, new NameValueCollection { { "UserId", key }, { "RoleName", "Test Role" } });
            using (var db = new ApplicationContext())
            {
                // The posted form must have added the AspNetUserRoles row for this user with role
                // id 8.
                Assert.True(db.AspNetUserRoles.Any(x => x.UserId == key && x.RoleId == "8"));
                var id = db.AdminUsers.Single(x => x.UserId == key).Id;
                // The edit page is looked up by the AdminUsers row id, not by the user id, and
                // must contain no DateCreated field.
                Assert.DoesNotContain("DateCreated", Get("/users/edit/" + id));
            }
        }
    }
}
