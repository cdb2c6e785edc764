/*
 * Checks the admin email-template pages against a fresh database. A template created through
 * CreateEmailTemplate is listed, edited, seen with its new subject by EmailController's Index and
 * shown on the delete page; missing ids get 400 and unknown ids 404, and a refused insert comes
 * out as an exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class EmailTemplateTests : DbTest
    {
        [Fact]
        public async Task An_email_template_is_created_listed_edited_and_shown_as_posted()
        {
            await Prepare(new AdminController()).CreateEmailTemplate(new EmailTemplate { Name = "Welcome", Subject = "Hi", Body = "<p>Hello</p>" });
            var t = ((List<EmailTemplate>)((ViewResult)await Prepare(new AdminController()).EmailTemplates()).Model).First();
            Assert.Equal(new[] { "Welcome", "Hi", "<p>Hello</p>" }, new[] { t.Name, t.Subject, t.Body });

            t.Subject = "Hello there";
            // EditEmailTemplate hands the posted object back as the view's model, and
            // EmailController, with its own context, must then see the new subject, which proves
            // the edit was saved.
            Assert.Same(t, ((ViewResult)await Prepare(new AdminController()).EditEmailTemplate(t)).Model);
            var listed = ((List<EmailTemplate>)((ViewResult)new EmailController(new ApplicationContext()).Index()).Model).Single(x => x.Name == "Welcome");
            Assert.Equal("Hello there", listed.Subject);
            var shown = (EmailTemplate)((ViewResult)await Prepare(new AdminController()).DeleteEmailTemplate(t.EmailTemplateID)).Model;
            Assert.Equal(new[] { "Welcome", "Hello there" }, new[] { shown.Name, shown.Subject });
        }

        [Fact]
        public async Task A_missing_id_is_400_and_an_unknown_id_404()
        {
            var admin = Prepare(new AdminController());
            // Each call is awaited in turn; null ids come first, then 99, which the empty table
            // does not hold.
            var results = new[] { await admin.EmailTemplateDetails(null), await admin.EditEmailTemplate((long?)null), await admin.DeleteEmailTemplate(null),
                await admin.EmailTemplateDetails(99), await admin.EditEmailTemplate((long?)99), await admin.DeleteEmailTemplate(99) };
            Assert.Equal(new[] { 400, 400, 400, 404, 404, 404 }, results.Select(r => ((HttpStatusCodeResult)r).StatusCode));
        }

        [Fact]
        public async Task Creating_a_template_fails_when_the_save_fails()
        {
            // The SQLite trigger aborts every insert into EmailTemplates, so the save inside
            // CreateEmailTemplate fails and its exception must reach the test.
            Execute("CREATE TRIGGER refuse BEFORE INSERT ON EmailTemplates BEGIN SELECT RAISE(ABORT, 'refused'); END");
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new AdminController()).CreateEmailTemplate(new EmailTemplate { Name = "Welcome" }));
        }
    }
}
