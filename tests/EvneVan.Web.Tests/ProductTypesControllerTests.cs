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
            Execute("INSERT INTO ProductTypes (ProductCategoryID, Description, CreatedDate) VALUES (1, 'Old', '2020-01-01 00:00:00'), (1, 'New', '2024-01-01 00:00:00')");

            var view = Assert.IsType<ViewResult>(await Prepare(new ProductTypesController()).Index());

            Assert.Equal(new[] { "New", "Old" }, ((List<ProductType>)view.Model).Select(x => x.Description));
        }
    }
}
