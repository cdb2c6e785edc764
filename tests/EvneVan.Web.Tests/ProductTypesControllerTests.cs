/*
 * Tests product type maintenance, which is split between ProductTypesController and the
 * EditProductType and DeleteProductType actions of AdminController, all working on the same
 * ProductTypes rows. One test takes a single type through its whole life across both controllers,
 * checking each change by reading it back through a fresh controller. The remaining tests fix the
 * answers for a missing id (400), an unknown id (404) and a save that fails (an exception).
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
    public class ProductTypesControllerTests : DbTest
    {
        [Fact]
        public async Task Index_lists_the_stored_product_types_newest_first()
        {
            // The older row is inserted first, so a list in insertion order would fail the check.
            Execute("INSERT INTO ProductTypes (ProductCategoryID, Description, CreatedDate) VALUES (1, 'Old', '2020-01-01 00:00:00'), (1, 'New', '2024-01-01 00:00:00')");

            // Index must order by CreatedDate, newest first.
            var view = Assert.IsType<ViewResult>(await Prepare(new ProductTypesController()).Index());

            Assert.Equal(new[] { "New", "Old" }, ((List<ProductType>)view.Model).Select(x => x.Description));
        }

        [Fact]
        public async Task A_product_type_is_created_listed_edited_and_deleted()
        {
            var created = (RedirectToRouteResult)await Prepare(new ProductTypesController()).Create(new ProductType { ProductCategoryID = 1, ProductTypeCode = "T", Description = "Tyres", ServiceCharge = 500m });
            Assert.Equal("Index", created.RouteValues["action"]);
            // Assert.Single also proves the table was empty before the create.
            var type = Assert.Single((List<ProductType>)((ViewResult)await Prepare(new ProductTypesController()).Index()).Model);
            Assert.Equal("Tyres", type.Description);

            type.Description = "Rims";
            // The entity read back from Index is posted as the edit; the result is not checked,
            // only the Description that Details later returns.
            await Prepare(new ProductTypesController()).Edit(type);
            Assert.Equal("Rims", ((ProductType)((ViewResult)await Prepare(new ProductTypesController()).Details(type.ProductTypeID)).Model).Description);
            // The admin edit posts no ProductTypeCode and no CreatedDate, and redirects to the
            // ProductTypes list rather than to an admin page.
            var edited = (RedirectToRouteResult)await Prepare(new AdminController()).EditProductType(new ProductType { ProductTypeID = type.ProductTypeID, ProductCategoryID = 1, Description = "Wheels", ServiceCharge = 750m });
            Assert.Equal(new object[] { "Index", "ProductTypes" }, new[] { edited.RouteValues["action"], edited.RouteValues["controller"] });

            var shown = (ProductType)((ViewResult)await Prepare(new AdminController()).DeleteProductType(type.ProductTypeID)).Model;
            // CreatedDate still equals the value read before either edit, so the admin edit kept
            // the stored date although the post carried none.
            Assert.Equal(new object[] { "Wheels", 750m, type.CreatedDate }, new object[] { shown.Description, shown.ServiceCharge, shown.CreatedDate });
            await Prepare(new ProductTypesController()).DeleteConfirmed(type.ProductTypeID);
            Assert.Empty((List<ProductType>)((ViewResult)await Prepare(new ProductTypesController()).Index()).Model);
        }

        [Fact]
        public async Task A_create_or_edit_whose_save_fails_is_an_error()
        {
            // A type without ProductTypeCode cannot be saved, and Create lets the failure escape.
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new ProductTypesController()).Create(new ProductType { ProductCategoryID = 1, Description = "No code" }));
            // No type 9 exists, so the edit cannot be saved and must throw rather than report
            // success.
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new ProductTypesController()).Edit(new ProductType { ProductTypeID = 9, ProductCategoryID = 1, ProductTypeCode = "T", Description = "Gone" }));
        }

        [Fact]
        public async Task A_missing_id_is_400_and_an_unknown_id_404()
        {
            var types = Prepare(new ProductTypesController());
            var admin = Prepare(new AdminController());
            // The (long?) casts pick the id overload of Edit; the six calls run one after another
            // and keep the order of the expected codes.
            var results = new[] { await types.Details(null), await types.Edit((long?)null), await admin.DeleteProductType(null),
                await types.Details(9), await types.Edit((long?)9), await admin.DeleteProductType(9) };
            // HttpNotFoundResult is an HttpStatusCodeResult, so one cast reads both the 400 and
            // the 404 answers.
            Assert.Equal(new[] { 400, 400, 400, 404, 404, 404 }, results.Select(r => ((HttpStatusCodeResult)r).StatusCode));
        }

        [Fact]
        public async Task Editproducttype_answers_404_for_an_unknown_id_and_fails_when_the_save_fails()
        {
            // An unknown id is answered with 404 before any save is tried.
            Assert.IsType<HttpNotFoundResult>(await Prepare(new AdminController()).EditProductType(new ProductType { ProductTypeID = 9, Description = "Rims" }));
            // The inserted type becomes row 1, and the trigger aborts every update on the table,
            // so the later save must fail.
            Execute("INSERT INTO ProductTypes (ProductCategoryID, ProductTypeCode, Description) VALUES (1, 'T', 'Tyres'); CREATE TRIGGER refuse BEFORE UPDATE ON ProductTypes BEGIN SELECT RAISE(ABORT, 'refused'); END");
            await Assert.ThrowsAnyAsync<System.Exception>(() => Prepare(new AdminController()).EditProductType(new ProductType { ProductTypeID = 1, ProductCategoryID = 1, Description = "Rims" }));
        }
    }
}
