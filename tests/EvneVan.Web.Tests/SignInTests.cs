/*
 * Checks the home pages and the sign-in path. A user created through UsersController can sign in
 * with the default password. A wrong password shows the form again with a message and sets no
 * cookie. The right one redirects to Index and issues a forms authentication ticket named by the
 * user id and carrying the email as user data.
 */
using System.Linq;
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
            // RoleId is passed as a string, and the new user's id is read back from AspNetUsers
            // because Create does not return it.
            await Prepare(new UsersController()).Create(new AdminUserView { Email = "ada@evnevan.test", FirstName = "Ada", LastName = "Obi", RoleId = "2" });
            string userId;
            using (var db = new ApplicationContext())
                userId = db.AspNetUsers.Single(x => x.Email == "ada@evnevan.test").Id;

            var wrong = Prepare(new AdminController());
            var form = Assert.IsType<ViewResult>(wrong.Login("ada@evnevan.test", "not-the-password", null));
            Assert.Equal("Invalid email or password.", form.ViewBag.Message);
            // No cookie key at all may be written on a failed sign-in.
            Assert.Empty(wrong.Response.Cookies.AllKeys);

            // FormsAuthentication maps its URLs under the app's path: set it for the call, then unset it (DbTest gives the settings back)
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            var right = Prepare(new AdminController());
            var landing = Assert.IsType<RedirectToRouteResult>(right.Login("ada@evnevan.test", "demo@Demo", null));
            System.AppDomain.CurrentDomain.SetData(".appVPath", null);
            Assert.Equal("Index", landing.RouteValues["action"]);
            // Decrypting the issued cookie shows what the ticket carries rather than only that a
            // cookie was set.
            var ticket = FormsAuthentication.Decrypt(right.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
            Assert.Equal(userId, ticket.Name);
            Assert.Equal("ada@evnevan.test", ticket.UserData);
        }
    }
}
