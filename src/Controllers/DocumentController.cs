/*
 * Stores uploaded files as document rows and on disk, and lets an authorized caller later set a
 * document's owner and description. Upload saves one database row per non-empty posted file and
 * then writes the file: images are shrunk to a 230 by 230 JPEG under Uploads/Images, and
 * everything else is kept as sent under Uploads/Documents. The JSON reply carries the id of the
 * last saved document, which UpdateChanges then takes to find that row. Both actions share one
 * context, which is disposed with the controller.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using System.Net;
using System.Drawing.Imaging;
using EvneVan.Web.Models;
using EvneVan.Web.Helpers;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Configuration;

namespace EvneVan.Web.Controllers
{
    public class DocumentController : Controller
    {
        /// <summary>
        /// Lives as long as the controller; Dispose below releases it.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();
      
        [HttpPost]
        public async Task<ActionResult> Upload(Document doc, HttpPostedFileBase[] _files)
        {
            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            if (!ModelState.IsValid)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }

            try
            {
                HttpFileCollectionBase files = Request.Files;
                // Reads the files from Request.Files, so the _files parameter is not used.
                for (int x = 0; x < files.Count; x++)
                {
                    HttpPostedFileBase file = files[x];
                    // Empty parts are skipped, so they get no row and no file on disk.
                    if (file.ContentLength > 0)
                    {
                        // The same bound doc object is refilled for every file, so each file gets
                        // fresh ids.
                        doc.DocumentID = Guid.NewGuid().ToString();
                        doc.OwnerID = Guid.NewGuid().ToString();
                        doc.Name = Path.GetFileName(file.FileName);
                        doc.Description = "";
                        doc.Type = file.ContentType;
                        doc.EnumType = DocumentType.Misc;
                        doc.DateCreated = DateTime.Now;

                        db.Documents.Add(doc);
                        await db.SaveChangesAsync();
                        // Detaching lets the same doc instance be added again as a new row on the
                        // next pass.
                        db.Entry(doc).State = System.Data.Entity.EntityState.Detached;

                        string name = Path.GetFileName(file.FileName);
                        string ext = Path.GetExtension(name);
                        // Keeps the part before the slash, e.g. "image/png" gives "IMAGE"; a
                        // content type with no slash makes Substring throw, which ends in
                        // BadRequest.
                        string type = file.ContentType.Substring(0, file.ContentType.IndexOf('/')).ToUpper();

                        String fileName = doc.DocumentID + ext;
                        byte[] resizeImage = null;
                        string fullPath = "";
                        if (type == "IMAGE")
                        {
                            // Every image is named .jpg whatever its own extension, because the
                            // resize writes JPEG bytes.
                            fileName = doc.DocumentID + ".jpg";
                            fullPath = Path.Combine(Server.MapPath("~/Uploads/Images"), fileName);
                            file.SaveAs(fullPath);
                            Image f = Image.FromFile(fullPath);
                            resizeImage = ImageHelper.ResizeCropImageRelatively(f, file.ContentLength, 230, 230, ImageFormat.Jpeg);
                            // Image.FromFile holds the file open until disposed, so this must come
                            // before the same path is overwritten.
                            f.Dispose();

                            using (MemoryStream streamImage1 = new MemoryStream())
                            {
                                // FileMode.Create truncates the raw upload, leaving only the
                                // resized bytes on disk.
                                using (FileStream fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    fileStream.Write(resizeImage, 0, resizeImage.Length);
                                }
                                // Skips the document-folder save below, which is meant for
                                // non-image files.
                                continue;
                            }
                        }

                        fileName = doc.DocumentID + ext;
                        fullPath = Path.Combine(Server.MapPath("~/Uploads/Documents"), fileName);
                        file.SaveAs(fullPath);
                    }
                }

                // Holds the last saved file's id, or the bound value if no file was saved.
                if (doc.DocumentID != null)
                {
                    return Json(new MessageModel<string>(doc.DocumentID));
                }
            }
            catch (Exception)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }

            // Reached only when DocumentID is still null after the loop.
            return Json(new MessageModel<int, string>(400, "Upload failed, please try again."));
        }

        [HttpPost]
        [Authorize]
        public async Task<ActionResult> UpdateChanges(string DocumentID, string OwnerID, string Description)
        {
            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            if (!ModelState.IsValid)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }

            try
            {
                // With no matching id, doc is null and the next line throws, which the catch turns
                // into BadRequest.
                var doc = db.Documents.Where(x => x.DocumentID == DocumentID).FirstOrDefault();
                doc.OwnerID = OwnerID;
                doc.Description = Description;
                await db.SaveChangesAsync();
                return Json(new MessageModel<string>(DocumentID));
            }
            catch (Exception)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
