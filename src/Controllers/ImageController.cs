/*
 * Serves and stores uploaded JPEG images under the site's folders. GET actions return a stored
 * file by id. POST actions save the first uploaded file under the name sent in the usr field,
 * shrink it with ImageHelper, and write the result over the saved file. A remove action deletes a
 * document by name. Every path built from request input goes through IsInsideFolder before the
 * disk is touched, and POST replies are small JSON objects whose nama field carries the outcome.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;
using EvneVan.Web.Helpers;

namespace EvneVan.Web.Controllers
{
    public class ImageController : Controller
    {
        // GET: Image
        public ActionResult Index()
        {
            return View();
        }

        public FilePathResult ProductPhoto(string id)
        {
            var path = Server.MapPath("~/Uploads/Images/" + id + ".jpg");
            // The folder test runs first, so an id such as "../x" that resolves outside Images is
            // rejected without any disk access.
            bool isExists = IsInsideFolder(Server.MapPath("~/Uploads/Images"), path) && System.IO.File.Exists(path);

            return isExists ? File(path, "image/jpg") : null;
        }

        [HttpPost]
        public ActionResult ProductPhoto()
        {
            var file = Request.Files[0];
            var spcode = Request["usr"];

            var filename = Path.GetFileName(file.FileName);
            var ext = Path.GetExtension(filename);

            // The stored name comes only from the usr field, so each usr value maps to one file
            // that a later upload overwrites.
            var fileName = spcode + ".jpg";

            var avatarFolder = Server.MapPath("~/DataDirectory/User/Avatar");
            var path = Path.Combine(avatarFolder, fileName);

            if (!IsInsideFolder(avatarFolder, path))
            {
                return Json(new { nama = "failed" });
            }

            if (file.ContentLength > 0)
            {
                file.SaveAs(path);
                // The raw upload is saved first because the image is loaded back from disk. It is
                // disposed before the file is reopened, since Image.FromFile keeps the file
                // locked.
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                var bytes = ImageHelper.ResizeCropImageRelatively(image, file.ContentLength, 230, 230, ImageFormat.Jpeg);
                image.Dispose();

                using (var ms = new MemoryStream())
                {
                    // FileMode.Create truncates the saved upload, so only the 230 by 230 JPEG
                    // bytes remain.
                    using (var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                }
                return Json(new { nama = spcode, nama1 = fileName });
            }
            else
            {
                return Json(new { nama = "failed" });
            }
        }


        public FilePathResult RequiredDocument(string id)
        {
            var path = Server.MapPath("~/Uploads/Document/" + id + ".jpg");
            bool isExists = IsInsideFolder(Server.MapPath("~/Uploads/Document"), path) && System.IO.File.Exists(path);

            return isExists ? File(path, "image/jpg") : null;
        }

        [HttpPost]
        public ActionResult RequiredDocument()
        {
            var file = Request.Files[0];
            var spcode = Request["usr"];

            var filename = Path.GetFileName(file.FileName);
            var ext = Path.GetExtension(filename);

            var fileName = ext == ".pdf" ? "" : spcode + ".jpg";

            var documentFolder = Server.MapPath("~/Uploads/Document/");
            var path = Path.Combine(documentFolder, fileName);

            if (!IsInsideFolder(documentFolder, path))
            {
                return Json(new { nama = "failed" });
            }

            if (file.ContentLength > 0)
            {
                file.SaveAs(path);
                // Load the image.
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                var newImage = ImageHelper.ResizeImageProportionally(image, file.ContentLength, 50);

                image.Dispose();

                using (newImage)
                using (MemoryStream m = new MemoryStream())
                {
                    // The resized image is encoded to JPEG in memory, then written over the raw
                    // upload at the same path.
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                    {
                        newImage.Save(m, ImageFormat.Jpeg);
                        byte[] d = m.ToArray();
                        fs.Write(d, 0, d.Length);
                    }
                }
                return Json(new { nama = spcode, nama1 = fileName });
            }
            else
            {
                return Json(new { nama = "failed" });
            }
        }

        [HttpPost]
        public ActionResult RemoveRequiredDocument()
        {
            string banner = Request["bnnr"];
            string documentFolder = Server.MapPath("~/Uploads/Document");
            // bnnr must be the full file name including its extension, since nothing is appended
            // here.
            string path = Path.Combine(documentFolder, banner);
            if (!IsInsideFolder(documentFolder, path))
                return Json(new { nama = false });
            FileInfo file = new FileInfo(path);
            // nama is true only when a file was found and deleted.
            if (file.Exists)
            {
                file.Delete();
                return Json(new { nama = true });
            }
            else
                return Json(new { nama = false });

        }

        /// <summary>
        /// Resolves both paths to absolute form, which collapses ".." segments, then compares them
        /// as prefixes, ignoring case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The trailing separator stops sibling folders from matching. With base
            // C:\site\Uploads\Images, the path C:\site\Uploads\Images2\a.jpg fails, and so does
            // Images\..\Document\a.jpg, which resolves to C:\site\Uploads\Document\a.jpg.
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
