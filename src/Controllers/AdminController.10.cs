using System.Web.Mvc;

namespace EvneVan.Web.Controllers
{
    public partial class AdminController : Controller
    {
    }
}
