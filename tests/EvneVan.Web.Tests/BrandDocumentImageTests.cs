/*
 * Exercises the brand pages of CompanyProductBrandsController and the file uploads of
 * DocumentController and ImageController against a fresh database and a temporary upload folder.
 * Post prepares a controller whose MapPath root is the test's Folder, creates the upload folders
 * under it and posts one fake PNG with the usr and bnnr form values. The small helpers then read
 * back image sizes, JSON fields, view models, redirect URLs and status codes. Brand rows belong to
 * product P1 and document id O, and Brands puts the session alias table in place that lets the
 * brand pages reach P1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EvneVan.Web.Controllers;
using EvneVan.Web.Models;
using EvneVan.Web.ViewModels;
using Xunit;

namespace EvneVan.Web.Tests
{
    public class BrandDocumentImageTests : DbTest
    {
        /// <summary>
        /// A posted file whose bytes are a PNG of a blank 500 by 300 bitmap cut to the given
        /// length: int.MaxValue keeps the whole image, since Take stops at the end, and 0 leaves an
        /// empty file.
        /// </summary>
        sealed class FakeFile : HttpPostedFileBase
        {
            readonly byte[] data;
            public FakeFile(int length)
            {
                using (var b = new Bitmap(500, 300)) using (var ms = new MemoryStream()) { b.Save(ms, ImageFormat.Png); data = ms.ToArray().Take(length).ToArray(); }
            }
            public override int ContentLength { get { return data.Length; } }
            /// <summary>
            /// A public field so a test can post the same bytes under another name, such as
            /// scan.pdf or a name with no extension.
            /// </summary>
            public string Name = "photo.png";
            public override string FileName { get { return Name; } }
            public override string ContentType { get { return "image/png"; } }
            /// <summary>
            /// Writes the kept bytes to whatever path the controller maps, so the saved file is the
            /// possibly cut PNG.
            /// </summary>
            public override void SaveAs(string path) { File.WriteAllBytes(path, data); }
        }

        sealed class FakeFiles : HttpFileCollectionBase
        {
            public HttpPostedFileBase[] files;
            public override int Count { get { return files.Length; } }
            public override HttpPostedFileBase this[int index] { get { return files[index]; } }
        }

        /// <summary>
        /// One brand for product P1 with document id O, the id UpdateChanges later attaches photos
        /// to; the tests read it back as brand 1.
        /// </summary>
        const string Brand = "INSERT INTO CompanyProductBrands (CompanyProductID, CompanyProductBrandDocumentID, BrandName, ProductTypeID, Status, DateCreated, LastModifiedDate) VALUES ('P1', 'O', 'Acme', 1, 1, '2024-01-01', '2024-01-01');";
        /// <summary>
        /// The relative page the brand actions redirect to; SaveChanges gives it as an absolute
        /// URL, Edit as this path.
        /// </summary>
        const string Page = "/admin/pendingproduct/P1";
        /// <summary>
        /// Built once and shared by every test in the class; SaveAs only reads their bytes.
        /// </summary>
        static readonly FakeFile Photo = new FakeFile(int.MaxValue), Empty = new FakeFile(0);

        T Post<T>(T controller, HttpPostedFileBase file, string usr = null) where T : Controller
        {
            // Prepare points MapPath at an uncreated folder; this moves it to Folder, which
            // Dispose deletes, so uploads land beside the test database.
            var http = (FakeHttpContext)Prepare(controller).HttpContext;
            http.FakeServer.Root = Folder;
            // Made in advance because File.WriteAllBytes, used by SaveAs, does not create missing
            // folders.
            foreach (var dir in new[] { "Uploads/Images", "Uploads/Documents", "Uploads/Document", "DataDirectory/User/Avatar" })
                Directory.CreateDirectory(Path.Combine(Folder, dir));
            http.FakeRequest.FileCollection = new FakeFiles { files = new[] { file } };
            // usr names the stored file, e.g. u1 gives Avatar/u1.jpg; bnnr is usr plus .jpg, which
            // a null usr turns into just ".jpg".
            http.FakeRequest.Values["usr"] = usr;
            http.FakeRequest.Values["bnnr"] = usr + ".jpg";
            return controller;
        }

        /// <summary>
        /// Disposing the image at once releases the file that Image.FromFile keeps open, so Dispose
        /// can later delete Folder.
        /// </summary>
        Size SizeOf(string path) { using (var image = Image.FromFile(Path.Combine(Folder, path))) return image.Size; }
        /// <summary>
        /// RouteValueDictionary turns the anonymous JSON object's properties into entries, so nama
        /// can be read by name.
        /// </summary>
        static object Nama(ActionResult r) { return new RouteValueDictionary(((JsonResult)r).Data)["nama"]; }
        static T Model<T>(ActionResult r) { return (T)((ViewResultBase)r).Model; }
        static string Url(ActionResult r) { return ((RedirectResult)r).Url; }
        static int Code(ActionResult r) { return ((HttpStatusCodeResult)r).StatusCode; }
        /// <summary>
        /// Reads through a new context so the test sees what was saved; SingleOrDefault gives null
        /// when no brand row exists.
        /// </summary>
        static CompanyProductBrand Stored() { using (var db = new ApplicationContext()) return db.CompanyProductBrands.SingleOrDefault(); }

        static CompanyProductBrandsController Brands(bool aliases)
        {
            Execute("INSERT INTO ProductTypes (ProductCategoryID) VALUES (1)");
            var brands = Prepare(new CompanyProductBrandsController());
            // Maps the alias the tests pass to Create onto product P1, in this controller's own
            // session.
            brands.Session["ProductIdentityTable"] = aliases ? new Dictionary<string, string> { { "alias", "P1" } } : null;
            return brands;
        }

        [Fact]
        public async Task Brand_is_drafted_saved_edited_and_deleted()
        {
            var brands = Brands(true);
            var draft = Model<CompanyProductBrand>(await brands.Create("alias"));
            // The draft from Create supplies the id that SaveChanges fills in, and the saved row
            // keeps status 1.
            Assert.Equal("http://127.0.0.1:8080" + Page, Url(await brands.SaveChanges(new CompanyProductBrand { CompanyProductBrandID = draft.CompanyProductBrandID, CompanyProductID = "P1", BrandName = "Acme" })));
            Assert.Equal(new { BrandName = "Acme", Status = 1 }, new { Stored().BrandName, Stored().Status });

            // Changes name, type and business type; the assertions below check that Edit keeps the
            // draft's CompanyProductBrandDocumentID.
            var edit = new CompanyProductBrandView { CompanyProductBrandID = draft.CompanyProductBrandID, CompanyProductID = "P1", BrandName = "Acme 2", ProductTypeID = 1, BusinessType = 4 };
            Assert.Equal(Page, Url(await Prepare(new CompanyProductBrandsController()).Edit(edit, null)));
            var form = (PartialViewResult)await Prepare(new CompanyProductBrandsController()).Edit(draft.CompanyProductBrandID);
            // The edit form's BusinessType list marks the stored value as selected, and the test
            // expects its text to be Manufacturer.
            Assert.Equal("Manufacturer", ((SelectList)form.ViewBag.BusinessType).Single(x => x.Selected).Text);
            Assert.Equal(new { BrandName = "Acme 2", Status = 1, draft.CompanyProductBrandDocumentID }, new { Stored().BrandName, Stored().Status, Stored().CompanyProductBrandDocumentID });

            await Prepare(new CompanyProductBrandsController()).DeleteConfirmed(draft.CompanyProductBrandID);
            Assert.Null(Stored());
        }

        [Fact]
        public async Task Brand_pages_keep_the_draft_and_refuse_invalid_or_missing_brands()
        {
            // With a null alias table in the session, Create answers with JSON instead of a view.
            Assert.IsType<JsonResult>(await Brands(false).Create("alias"));
            var brands = Brands(true);
            var id = Model<CompanyProductBrand>(await brands.Create("alias")).CompanyProductBrandID;
            // A second Create in the same session gives back the same draft rather than a new one.
            Assert.Equal(id, Model<CompanyProductBrand>(await brands.Create("alias")).CompanyProductBrandID);

            // With an invalid model, SaveChanges and Edit still redirect to the page but save
            // nothing, so the draft keeps its placeholder name.
            brands.ModelState.AddModelError("BrandName", "bad");
            Assert.EndsWith(Page, Url(await brands.SaveChanges(new CompanyProductBrand { CompanyProductBrandID = id, CompanyProductID = "P1", BrandName = "X" })));
            Assert.EndsWith(Page, Url(await brands.Edit(new CompanyProductBrandView { CompanyProductBrandID = id, CompanyProductID = "P1", BrandName = "X" }, null)));
            Assert.Equal("Unsaved Product Brand", Stored().BrandName);

            var fresh = Prepare(new CompanyProductBrandsController());
            // Brand 99 was never drafted, so both saving and editing it give not found.
            Assert.IsType<HttpNotFoundResult>(await fresh.SaveChanges(new CompanyProductBrand { CompanyProductBrandID = 99, CompanyProductID = "P1" }));
            Assert.IsType<HttpNotFoundResult>(await fresh.Edit(new CompanyProductBrandView { CompanyProductBrandID = 99, CompanyProductID = "P1" }, null));
            Assert.Equal(400, Code(await fresh.PendingDetails(null)));
            Assert.IsType<HttpNotFoundResult>(await fresh.PaymentConfirmationDetails(99));
            // The draft has no approval request or inspection behind it, and both inspection pages
            // give not found for its id.
            Assert.IsType<HttpNotFoundResult>(await fresh.InspectionDetails(id));
            Assert.IsType<HttpNotFoundResult>(await fresh.ScheduledInspectionDetails(id));
        }

        [Fact]
        public async Task Detail_pages_show_the_approval_and_inspection()
        {
            // Links brand 1 through product P1 to approval request R1 and its inspection I1, which
            // the two detail pages then show.
            Execute(Brand + "INSERT INTO CompanyProducts (CompanyProductID, CompanyID, ProductCategoryID, ProductTypeID, DateCreated) VALUES ('P1', 1, 1, 1, '2024-01-01');" +
                "INSERT INTO CompanyProductApprovalRequests (ApprovalRequestID, CompanyProductID, ReferenceNumber) VALUES ('R1', 'P1', 'REF-1');" +
                "INSERT INTO CompanyProductInspections (InspectionID, CompanyProductApprovalRequestID, DateOfInspection, CommentAndReview, DateCreated) VALUES ('I1', 'R1', '2024-02-01', 'Fine', '2024-02-01')");
            var brands = Prepare(new CompanyProductBrandsController());
            Assert.Equal("REF-1", Model<CompanyProductBrandViewModel>(await brands.DisapprovedDetails(1)).ApprovalRequestDetails.ReferenceNumber);
            Assert.Equal("Fine", Model<CompanyProductBrandInspectedViewModel>(await brands.ScheduledInspectionDetails(1)).CommentAndReview);
        }

        [Fact]
        public async Task Each_uploaded_image_is_stored_230x230_and_updatechanges_gives_one_to_the_brand()
        {
            Execute(Brand);
            var upload = Post(new DocumentController(), Photo);
            ((FakeHttpContext)upload.HttpContext).FakeRequest.FileCollection = new FakeFiles { files = new[] { Photo, Photo } };
            // Upload returns an id that the tests then pass to ProductPhoto and UpdateChanges.
            var id = ((MessageModel<string>)((JsonResult)await upload.Upload(new Document(), null)).Data).Data;
            using (var db = new ApplicationContext())
                Assert.Equal(new[] { new Size(230, 230), new Size(230, 230) }, db.Documents.ToList().Select(d => SizeOf("Uploads/Images/" + d.DocumentID + ".jpg")));
            // Posts a null file; fetching by id only needs the stored image, and the file result
            // must name a path that exists.
            Assert.True(File.Exists(Post(new ImageController(), null).ProductPhoto(id).FileName));

            // Attaches the uploaded id to document id O, brand 1's, with the description Front
            // that Details must then show.
            await Prepare(new DocumentController()).UpdateChanges(id, "O", "Front");
            var brand = Model<CompanyProductBrandViewModel>(await Prepare(new CompanyProductBrandsController()).Details(1));
            Assert.Equal("Front", brand.Documents.Single(x => x.DocumentID == id).Description);
            // A file name with no extension is still accepted.
            Assert.IsType<JsonResult>(await Post(new DocumentController(), new FakeFile(int.MaxValue) { Name = "photo" }).Upload(new Document(), null));
        }

        [Fact]
        public async Task Failed_uploads_and_updates_are_bad_requests()
        {
            // An empty file gives a JSON body carrying code 400, not an HTTP status result.
            Assert.Equal(400, ((MessageModel<int, string>)((JsonResult)await Post(new DocumentController(), Empty).Upload(new Document(), null)).Data).Code);
            var invalid = Post(new DocumentController(), Photo);
            invalid.ModelState.AddModelError("Name", "bad");
            // An invalid model, unlike an empty file, gives a real 400 status result.
            Assert.Equal(400, Code(await invalid.Upload(new Document(), null)));
            // An unknown document id gives 400 rather than not found.
            Assert.Equal(400, Code(await Prepare(new DocumentController()).UpdateChanges("none", "O", "")));
        }

        [Fact]
        public void Photos_are_stored_resized_and_removed()
        {
            // With no id, ProductPhoto stores the posted file as usr's avatar at 230 by 230 and
            // answers with nama set to usr.
            Assert.Equal("u1", Nama(Post(new ImageController(), Photo, "u1").ProductPhoto()));
            Assert.Equal(new Size(230, 230), SizeOf("DataDirectory/User/Avatar/u1.jpg"));
            var images = Post(new ImageController(), Photo, "u1");
            Assert.Equal("u1", Nama(images.RequiredDocument()));
            // Required documents are scaled to 250 by 150 instead.
            Assert.Equal(new Size(250, 150), SizeOf("Uploads/Document/u1.jpg"));
            Assert.True(File.Exists(images.RequiredDocument("u1").FileName));
            var pdf = Post(new ImageController(), new FakeFile(int.MaxValue) { Name = "scan.pdf" }, "u2");
            // The PDF post may throw; Record.Exception swallows it, and the next line checks that
            // nothing was stored for u2.
            Record.Exception(() => pdf.RequiredDocument());
            Assert.Null(pdf.RequiredDocument("u2"));
            // The first removal finds a file and answers true; the second finds none and answers
            // false.
            Assert.Equal(true, Nama(images.RemoveRequiredDocument()));
            Assert.Equal(false, Nama(images.RemoveRequiredDocument()));
        }

        [Fact]
        public void Image_pages_refuse_missing_empty_and_outside_files()
        {
            // A usr that climbs out of the upload folder must leave nothing stored and nothing
            // removed.
            var images = Post(new ImageController(), Photo, "../u1");
            // This test stored nothing for p1 or u1 in its own folder, so both fetches give null.
            Assert.Null(images.ProductPhoto("p1"));
            Assert.Null(images.RequiredDocument("u1"));
            Assert.Equal("failed", Nama(images.ProductPhoto()));
            Assert.Equal("failed", Nama(images.RequiredDocument()));
            Assert.Equal(false, Nama(images.RemoveRequiredDocument()));
            // An empty file fails even with a plain usr.
            Assert.Equal("failed", Nama(Post(new ImageController(), Empty, "u1").ProductPhoto()));
        }
    }
}
