/*
 * Calls the non-controller classes directly: the company registration commands, the e-demand API
 * client, the mail sender and the audit trail writer. The e-demand and mail tests reach local
 * services at addresses taken from the test configuration. Each mail check finds its message in
 * the mail folder by a unique link written into it, so messages from other tests cannot be
 * mistaken for it. The audit test reads back the JSON list of changed fields that both trail
 * writers store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvneVan.Web.Models;
using EvneVan.Web.Models.DTO;
using EvneVan.Web.Models.Helper;
using EvneVan.Web.Query;
using Xunit;

namespace EvneVan.Web.Tests
{
    /// <summary>
    /// The classes the larger program calls, against the e-demand and SMTP stand-ins (stubs/) that test.sh starts.
    /// </summary>
    public class PublicCallsTests : DbTest
    {
        /// <summary>
        /// The two amounts add up to 1500.00 + 250.50 = 1750.50, the total the service is expected
        /// to report for this note.
        /// </summary>
        static readonly DemandNote Note = new DemandNote { RefCode = "REF-7", Items = new List<Item> {
            new Item { ItemDescription = "Registration", Amount = "1500.00" }, new Item { ItemDescription = "Service", Amount = "250.50" } } };
        // where the SMTP stand-in that test.sh starts keeps each mail
        static readonly string Mails = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../run/mail");

        [Fact]
        public void A_registered_company_moves_from_CompanyTemps_to_Companies()
        {
            // Every field of the form is filled, while the refused form below carries only a name.
            var form = new RegisterViewModel { CompanyName = "Acme Ltd", ContactPersonName = "Ada Obi", ContactPersonPhoneNumber = "0801",
                ContactPersonEmail = "ada@evnevan.test", BusinessPhoneNumber = "0802", BusinessAddress = "1 Marina", DateOfIncorporation = DateTime.Today,
                Tin = "T-1", CACNumber = "RC-1", WareHouseAddress = "2 Wharf", BusinessAddressLocationCode = "LA", CertificateOfIncorporationId = "C-1" };
            // An incomplete form makes AddCompanyTemp return false rather than throw.
            Assert.False(new Commands.Company(new ApplicationContext()).AddCompanyTemp(new RegisterViewModel { CompanyName = "No Tin" }, "user-1"));
            Assert.True(new Commands.Company(new ApplicationContext()).AddCompanyTemp(form, "user-1"));
            // The temp row is loaded and moved through the same context, so the entity handed to
            // MoveToCompanyTable is tracked by the context that removes it.
            var context = new ApplicationContext();
            Assert.True(new Commands.Company(context).MoveToCompanyTable(context.CompanyTemps.Single()));

            using (var db = new ApplicationContext())
            {
                // The move must both delete the temp row and create the company carrying the
                // registering user's id.
                Assert.Empty(db.CompanyTemps);
                var company = db.Companies.Single();
                Assert.Equal(new[] { "Acme Ltd", "T-1", "user-1" }, new[] { company.CompanyName, company.Tin, company.UserId });
            }
        }

        [Fact]
        public void APICall_returns_the_services_answer_for_the_note_sent()
        {
            var response = new Commands.EDemandService().APICall(Note);
            Assert.Equal("http://127.0.0.1:8091/DemandNote/REF-7", response.DemandNoteLink);
            Assert.Equal("00", response.ResponseCode);
            // The message counts both items and adds their amounts, 1500.00 + 250.50 = 1750.50.
            Assert.Equal("Demand note REF-7: 2 items, total 1750.50", response.ResponseMessage);
        }

        [Fact]
        public void APICall_gives_an_empty_response_when_the_service_is_down()
        {
            // the address is read from the config file, so the call runs in an AppDomain whose config names a closed port
            var config = Path.Combine(Folder, "down.config");
            // The copy keeps the whole current config and only swaps in port 1, where nothing
            // listens.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("127.0.0.1:8091", "127.0.0.1:1"));
            // The new domain reads only its own config file, so the client there gets the closed
            // port while this domain keeps the working one.
            var down = AppDomain.CreateDomain("down", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            // The result goes back through the domain's data slot as a JSON string, which crosses
            // the domain boundary as plain text.
            down.DoCallBack(() => AppDomain.CurrentDomain.SetData("response", Newtonsoft.Json.JsonConvert.SerializeObject(new Commands.EDemandService().APICall(Note))));
            var response = (string)down.GetData("response");
            // The domain is unloaded before the assertion, so a failing check cannot leave it
            // loaded.
            AppDomain.Unload(down);
            // All three fields are null: the failed call yields an empty response instead of
            // throwing.
            Assert.Equal("{\"DemandNoteLink\":null,\"ResponseCode\":null,\"ResponseMessage\":null}", response);
        }

        [Fact]
        public void The_activation_mail_reaches_the_SMTP_stand_in_with_its_link()
        {
            // A fresh GUID in the token makes the link unique to this run, so the Single check
            // below cannot match an older mail.
            var link = "http://127.0.0.1:8080/admin/activate?token=" + Guid.NewGuid().ToString("N");
            Assert.True(new Email().SendCompanyActivationEmail("ada@evnevan.test", link));

            Assert.Single(Directory.GetFiles(Mails), f => File.ReadAllText(f).Contains(link));
        }

        [Fact]
        public void Each_mail_is_sent_from_its_own_template_with_the_link_of_its_own_call()
        {
            // Each lookup requires exactly one file containing the link, which also catches a
            // message sent twice.
            Func<string, string> mail = link => File.ReadAllText(Directory.GetFiles(Mails).Single(f => File.ReadAllText(f).Contains(link)));
            var email = new Email();
            string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");
            // The second send goes to another recipient, and its message must name that recipient,
            // so nothing from the first send is carried over by the shared Email instance.
            Assert.True(Sent(() => email.SendCompanyActivationEmail("ada@evnevan.test", first)) && Sent(() => email.SendCompanyActivationEmail("bo@evnevan.test", second)));
            Assert.Contains("To: bo@evnevan.test", mail(second));
            // The suffix r makes this link differ from first, so its lookup cannot match the first
            // activation mail.
            Assert.True(Sent(() => new Email().SendProductRegistrationEmail("ada@evnevan.test", first + "r")));
            Assert.Contains("Subject: Your product is registered", mail(first + "r"));
            // Each subject is paired with the send that must use it, and every send gets a fresh
            // link so its own mail is found.
            var sends = new Dictionary<string, Func<string, bool>> { { "Your product registration expires", l => email.SendProductExpirationEmail("ada@evnevan.test", l) },
                { "Your product is approved", l => email.SendProductSucessEmail("ada@evnevan.test", l) }, { "Your product is not approved", l => email.SendProductFaluireEmail("ada@evnevan.test", l) } };
            foreach (var send in sends)
            {
                var link = Guid.NewGuid().ToString("N");
                Assert.True(Sent(() => send.Value(link)));
                Assert.Contains("Subject: " + send.Key, mail(link));
            }
        }

        [Fact]
        public void Mails_whose_template_is_missing_are_not_sent()
        {
            // With no templates stored, each send returns false instead of throwing.
            Execute("DELETE FROM EmailTemplates");
            var email = new Email();
            Assert.False(email.SendCompanyActivationEmail("ada@evnevan.test", "link"));
            Assert.False(email.SendAdminActivationEmail("ada@evnevan.test", "link"));
            Assert.False(email.ForgottenPassword("ada@evnevan.test", "link"));
        }

        [Fact]
        public void Audit_rows_name_the_changed_field()
        {
            // The two templates differ only in Subject, so it is the only field either trail may
            // record.
            var before = new EmailTemplate { EmailTemplateID = 4, Name = "AccountCreation", Subject = "Welcome" };
            var after = new EmailTemplate { EmailTemplateID = 4, Name = "AccountCreation", Subject = "Activate your account" };
            // The first overload keys its row by the id 4; the second records user, action and
            // controller.
            new AuditAction().CreateAuditTrail(AuditActionType.Update, 4, before, after);
            new AuditAction().CreateAuditTrail("user-1", "EditTemplate", "Admin", before, after);

            // Both tables must hold the same single-entry JSON list naming the field and its old
            // and new values.
            var change = "[{\"FieldName\":\"Subject\",\"ValueBefore\":\"Welcome\",\"ValueAfter\":\"Activate your account\"}]";
            using (var db = new ApplicationContext())
            {
                Assert.Equal(change, db.AuditTables.Single(x => x.KeyFieldID == "4").Changes);
                Assert.Equal(change, db.AuditEvents.Single(x => x.UserID == "user-1" && x.Controler == "Admin").EventChange);
            }
        }
    }
}
