/*
 * Lists every email template from the context supplied through the constructor, loading them all
 * into memory before passing them to the view.
 */
using System.Web.Mvc;
using EvneVan.Web.Models;
using System.Linq;

namespace EvneVan.Web.Controllers
{
    public class EmailController : Controller
    {
        private ApplicationContext Context;

        public EmailController(ApplicationContext _Context)
        {
            Context = _Context;
        }
        public ActionResult Index()
        {
            return View(Context.EmailTemplates.ToList());
        }
    }
}
