using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Security;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class SignInTests : DbTest
    {
        [Fact]
        public void Home_pages_render_their_views()
        {
            var home = Prepare(new HomeController());
            Assert.IsType<ViewResult>(home.Index());
            Assert.Equal("Your application description page.", ((ViewResult)home.About()).ViewBag.Message);
            Assert.Equal("Your contact page.", ((ViewResult)home.Contact()).ViewBag.Message);
        }

        [Fact]
        public async Task A_user_made_by_users_create_signs_in_with_the_default_password_and_not_with_another()
        {
            await Prepare(new UsersController()).Create(new AdminUserView { Email = "ada@evnevan.test", FirstName = "Ada", LastName = "Obi", RoleId = "2" });
            string userId;
            using (var db = new ApplicationContext())
                userId = db.AspNetUsers.Single(x => x.Email == "ada@evnevan.test").Id;

            var wrong = Prepare(new AdminController());
            var form = Assert.IsType<ViewResult>(wrong.Login("ada@evnevan.test", "not-the-password", null));
            Assert.Equal("Invalid email or password.", form.ViewBag.Message);
            Assert.Empty(wrong.Response.Cookies.AllKeys);

            // FormsAuthentication maps its URLs under the app's path, and its first use makes Mono read settings as a web
            // app's: set the path for it, then give the other tests back the app's own path and settings.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            var settings = configSystem.GetValue(null);
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            var right = Prepare(new AdminController());
            var landing = Assert.IsType<RedirectToRouteResult>(right.Login("ada@evnevan.test", "demo@Demo", null));
            System.AppDomain.CurrentDomain.SetData(".appVPath", null);
            configSystem.SetValue(null, settings);
            Assert.Equal("Index", landing.RouteValues["action"]);
            var ticket = FormsAuthentication.Decrypt(right.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
            Assert.Equal(userId, ticket.Name);
            Assert.Equal("ada@evnevan.test", ticket.UserData);
        }
    }
}
