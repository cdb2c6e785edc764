/*
 * Serves three static pages with their default views; About and Contact only add a short message
 * through ViewBag for the view to show.
 */
using System.Web.Mvc;

namespace EvneVan.Web.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
    }
}
