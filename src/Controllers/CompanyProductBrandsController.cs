/*
 * Serves MVC actions that list, show, create, edit and delete CompanyProductBrand records through
 * one ApplicationContext held per controller instance. The detail actions all follow one path:
 * reject a missing id, load the brand by key, split the documents whose OwnerID equals its
 * CompanyProductBrandDocumentID into one product photo and the rest, then copy the entity into a
 * view model. Some of them also attach an approval-request or inspection row found by
 * CompanyProductID. Creation takes two requests: Create reads a key from the session table
 * ProductIdentityTable and reuses or inserts a pending placeholder brand, and the posted
 * SaveChanges overwrites its fields and marks it Done. Create sets the session flag
 * ISCREATEPRODUCTBRAND and SaveChanges removes it, and posted actions redirect to the admin
 * pendingproduct page for the brand's CompanyProductID.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using EvneVan.Web.Models;
using System.Threading.Tasks;
using EvneVan.Web.CustomEnum;
using EvneVan.Web.ViewModels;

namespace EvneVan.Web.Controllers
{
    /// <summary>
    /// Only the two posting actions, SaveChanges and Edit(CompanyProductBrandView, ...), carry
    /// Authorize. The other actions carry no attribute of their own here.
    /// </summary>
    public class CompanyProductBrandsController : Controller
    {
        /// <summary>
        /// Every action on this instance shares this context, so entities loaded through it stay
        /// tracked and SaveChangesAsync writes any changed fields back. The context is released in
        /// Dispose at the end of the class.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();
        // GET: CompanyProductBrands
        public async Task<ActionResult> Index()
        {
            // Loads every brand row, with no filter, ordering or paging.
            var allCompanyProductBrand = await db.CompanyProductBrands.ToListAsync();
            return View(allCompanyProductBrand);
        }

        /// <summary>
        /// Shows one brand with its documents. PendingDetails and PaymentConfirmationDetails run
        /// the same steps and differ only in the view they render by action name.
        /// </summary>
        public async Task<ActionResult> Details(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            // NameValueCollection.Get returns null when the BaseUrl key is absent, so the view
            // receives null rather than an exception.
            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                // The check runs before any database call, so a request without an id costs no
                // query and gets 400.
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                // FindAsync looks up by primary key and may return an entity already tracked by
                // this context without querying again.
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                // Turns every BusinessTypeEnum member into a pair for the view. For example, a
                // member with underlying value 2 becomes ID 2 with Title taken from its
                // GetDescription text.
                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                // Of all documents owned by the brand's document ID, the first one typed
                // ProductPhoto is taken as the photo. Which one counts as first among several is
                // not fixed, because the query has no ordering.
                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                // Takes every other document owned by the same ID, so the photo never appears in
                // this list. The list is empty, not null, when there are none.
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                // Here the view gets a plain list of ID and Title pairs, while Create and Edit
                // hand it a SelectList built from the same pairs.
                ViewBag.BusinessType = businessTypeList.ToList();

                // The brand's Status is not copied, and CompanyProduct is a new empty instance
                // rather than the product loaded from the database.
                return View(new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents
                });
                
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, so failures surface exactly as if there were
                // no try block. The same holds for the other detail actions.
                throw;
            }
        }

        /// <summary>
        /// Same steps and model as Details; see the comments there.
        /// </summary>
        public async Task<ActionResult> PendingDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                ViewBag.BusinessType = businessTypeList.ToList();

                return View(new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents
                });
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps and model as Details; see the comments there.
        /// </summary>
        public async Task<ActionResult> PaymentConfirmationDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                ViewBag.BusinessType = businessTypeList.ToList();

                return View(new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents
                });
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as Details, plus the approval-request row for the brand's product.
        /// </summary>
        public async Task<ActionResult> DisapprovedDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                // Matches on CompanyProductID and not on the brand, so every brand of one product
                // sees the same row. The value stays null when no row exists, and the view
                // receives that null in ApprovalRequestDetails.
                var approvalRequestView = await db.CompanyProductApprovalRequestViews.FirstOrDefaultAsync(x => x.CompanyProductID == companyProductBrand.CompanyProductID);
                ViewBag.BusinessType = businessTypeList.ToList();

                return View(new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents,
                    ApprovalRequestDetails = approvalRequestView
                });

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as Details, but the page is rendered only when the product has an inspection with a
        /// date, and it uses the inspected view model.
        /// </summary>
        public async Task<ActionResult> InspectionDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                // Takes the first inspection row for the brand's product. The query has no
                // ordering, so with several rows the chosen one is not fixed.
                var inspectionView = await db.CompanyProductInspectionViews.FirstOrDefaultAsync(x => x.CompanyProductID == companyProductBrand.CompanyProductID);
                // The null-conditional makes this true both when no row exists and when the row
                // has no DateOfInspection. Either case gives 404, which is what lets
                // DateOfInspection.Value be read below.
                if (inspectionView?.DateOfInspection == null) return HttpNotFound();
                ViewBag.BusinessType = businessTypeList.ToList();

                // Extends the Details fields with inspection status, date, inspector names and
                // comment taken from the inspection row.
                return View(new CompanyProductBrandInspectedViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents,
                    InspectionStatus = inspectionView.InspectionStatus,
                    DateOfInspection = inspectionView.DateOfInspection.Value,
                    InspectorFirstName = inspectionView.InspectorFirstName,
                    InspectorLastName = inspectionView.InspectorLastName,
                    CommentAndReview = inspectionView.CommentAndReview
                });

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps, guard and model as InspectionDetails.
        /// </summary>
        public async Task<ActionResult> ScheduledInspectionDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                var inspectionView = await db.CompanyProductInspectionViews.FirstOrDefaultAsync(x => x.CompanyProductID == companyProductBrand.CompanyProductID);
                // As in InspectionDetails, a product with no dated inspection gets 404.
                if (inspectionView?.DateOfInspection == null) return HttpNotFound();
                ViewBag.BusinessType = businessTypeList.ToList();

                return View(new CompanyProductBrandInspectedViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents,
                    InspectionStatus = inspectionView.InspectionStatus,
                    DateOfInspection = inspectionView.DateOfInspection.Value,
                    InspectorFirstName = inspectionView.InspectorFirstName,
                    InspectorLastName = inspectionView.InspectorLastName,
                    CommentAndReview = inspectionView.CommentAndReview
                });

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps and model as DisapprovedDetails, including a possibly null
        /// ApprovalRequestDetails.
        /// </summary>
        public async Task<ActionResult> ApprovalDetails(long? id)
        {
            CompanyProductBrand companyProductBrand;
            Document document;
            List<Document> documents;

            ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
            try
            {
                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }

                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                document = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();
                var approvalRequestView = await db.CompanyProductApprovalRequestViews.FirstOrDefaultAsync(x => x.CompanyProductID == companyProductBrand.CompanyProductID);
                ViewBag.BusinessType = businessTypeList.ToList();

                return View(new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = document != null ? document.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents,
                    ApprovalRequestDetails = approvalRequestView
                });
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Takes the public key id, maps it through the session table to a CompanyProductID, and
        /// returns a partial view of the brand to fill in. It reuses the product's pending brand if
        /// one exists; otherwise it saves a placeholder first.
        /// </summary>
        public async Task<ActionResult> Create(string id)
        {

            try
            {
                // Marks the session as being in brand creation. SaveChanges removes the flag after
                // a successful save.
                Session["ISCREATEPRODUCTBRAND"] = true;
                // The indexer returns null for a missing key, and ToString on it throws. That
                // exception is caught below, and the caller gets the JSON not-found result.
                ViewBag.BaseUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString();
                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                // Unlike the detail actions, the pairs are wrapped in a SelectList with ID as
                // value and Title as text, ready for a dropdown.
                ViewBag.BusinessType = new SelectList(businessTypeList, "ID", "Title");

                // The table maps the incoming id to the stored CompanyProductID. If the session
                // has no table, or the id is not a key in it, the lookup below throws and ends in
                // the JSON not-found result.
                var productIdentityTable = Session["ProductIdentityTable"] as Dictionary<string, string>;
                var storedKey = productIdentityTable[id];
                
                // This view model is filled but never passed to the view; only the entity is
                // returned.
                var companyProductBrandView = new CompanyProductBrandViewModel();
                companyProductBrandView.CompanyProductID = storedKey;
                // Searches only for brands with Pending status for this product, so a brand
                // already marked Done is not reused and a new placeholder is made.
                var companyProductBrand = await db.CompanyProductBrands.Where(x => x.Status == (int)ProductBrandStatus.Pending && x.CompanyProductID == storedKey).FirstOrDefaultAsync();

                if (companyProductBrand == null)
                {
                    // The placeholder gets a fresh GUID string as its
                    // CompanyProductBrandDocumentID before any document exists, so uploads can be
                    // tied to it by OwnerID. Status is not set here and keeps the entity's
                    // default.
                    companyProductBrand = new CompanyProductBrand
                    {
                        BrandName = "Unsaved Product Brand",
                        BusinessType = 0,
                        CompanyProductID = storedKey,
                        CompanyProductBrandDocumentID = Guid.NewGuid().ToString(),
                        CreatedBy = "",
                        DateCreated = DateTime.Now,
                        LastModifiedBy = "",
                        LastModifiedDate = DateTime.Now,
                        ProductDescription = "Type a product brand description that best describe your brand product here...",
                        FactoryAddress = "",
                        ManufacturingProcess = "",
                        PackagingSpecifications = "",
                        ProductComponent = "",
                        ProductTypeID = (await db.ProductTypes.FirstOrDefaultAsync()).ProductTypeID
                    };

                    db.CompanyProductBrands.Add(companyProductBrand);
                    // Saving before the view renders gives the placeholder its
                    // CompanyProductBrandID, which the form posts back to SaveChanges.
                    await db.SaveChangesAsync();
                }
                
                // Returns the entity itself, not the view model above, so the partial view must be
                // typed to CompanyProductBrand.
                return PartialView(companyProductBrand);

            }
            catch (Exception)
            {

            }

            // A normal 200 response whose body carries Status 404 and a message, so the caller
            // must read the body to see the failure. AllowGet permits it as an answer to a GET.
            return new JsonResult
            {
                Data = new { Status = 404, Message = "Not Found" },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };

        }

        [HttpPost]
        [Authorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> SaveChanges(CompanyProductBrand companyProductBrand)
        {
           
            try
            {
                // Set first because both redirects below read it.
                ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");

                if (!ModelState.IsValid)
                {
                    // On invalid input nothing is saved, and the user goes back to the product
                    // page named by the posted CompanyProductID.
                    return Redirect(ViewBag.BaseUrl + "/admin/pendingproduct/" + companyProductBrand.CompanyProductID);
                }


                // Loads the row by the posted CompanyProductBrandID. If no row exists the action
                // answers 404, and neither a save nor the session change happens.
                var _companyProductBrand = await db.CompanyProductBrands.Where(x => x.CompanyProductBrandID == companyProductBrand.CompanyProductBrandID).FirstOrDefaultAsync();
                if (_companyProductBrand == null) return HttpNotFound();

                // Only the fields assigned here change. CompanyProductID, ProductTypeID, the
                // document ID and the creation fields keep their stored values.
                _companyProductBrand.BrandName = companyProductBrand.BrandName;
                _companyProductBrand.BusinessType = companyProductBrand.BusinessType;
                _companyProductBrand.LastModifiedBy = "";
                _companyProductBrand.LastModifiedDate = DateTime.Now;
                _companyProductBrand.ProductDescription = companyProductBrand.ProductDescription;
                _companyProductBrand.FactoryAddress = companyProductBrand.FactoryAddress;
                _companyProductBrand.ManufacturingProcess = companyProductBrand.ManufacturingProcess;
                _companyProductBrand.PackagingSpecifications = companyProductBrand.PackagingSpecifications;
                _companyProductBrand.ProductComponent = companyProductBrand.ProductComponent;
                // Once Done, the brand no longer matches the Pending query in Create, so the next
                // Create for this product makes a new placeholder.
                _companyProductBrand.Status = (int)ProductBrandStatus.Done;
                await db.SaveChangesAsync();

                // Runs only after the save succeeds, so a failed save leaves the flag in place.
                Session.Remove("ISCREATEPRODUCTBRAND");

                // The redirect uses the posted CompanyProductID, not the stored one.
                return Redirect(ViewBag.BaseUrl + "/admin/pendingproduct/" + companyProductBrand.CompanyProductID);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a partial edit form for one brand with dropdowns for product and business type.
        /// Any exception yields the same JSON not-found body as Create.
        /// </summary>
        public async Task<ActionResult> Edit(long? id)
        {
            CompanyProductBrand companyProductBrand;
            List<Document> documents;
            Document productPhotoDocument;

           
            try
            {
                ViewBag.BaseUrl = ConfigurationManager.AppSettings.Get("BaseUrl");
                // The business-type pairs are built before the id check, so they are computed even
                // for requests that then get 400.
                var items = Enum.GetValues(typeof(BusinessTypeEnum)).Cast<BusinessTypeEnum>().ToList();

                var businessTypeList = items.Select(e => new
                {
                    ID = (int)e,
                    Title = e.GetDescription()
                });

                if (id == null)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
                if (companyProductBrand == null)
                {
                    return HttpNotFound();
                }
                // Lists all company products with the brand's current product preselected. The
                // SelectList enumerates db.CompanyProducts when the view reads it, not here.
                ViewData["CompanyProductID"] = new SelectList(db.CompanyProducts, "CompanyProductID", "ProductName", companyProductBrand.CompanyProductID);
                // Preselects the brand's stored BusinessType value in the dropdown.
                ViewBag.BusinessType = new SelectList(businessTypeList, "ID", "Title", companyProductBrand.BusinessType);
                // Same photo and document split as in Details, keyed on the brand's
                // CompanyProductBrandDocumentID.
                productPhotoDocument = await db.Documents.FirstOrDefaultAsync(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType == (int)DocumentTypeEnum.ProductPhoto);
                documents = await db.Documents.Where(x => x.OwnerID == companyProductBrand.CompanyProductBrandDocumentID && x.EnumType != (int)DocumentTypeEnum.ProductPhoto).ToListAsync();

                var brandViewModel = new CompanyProductBrandViewModel
                {
                    BrandName = companyProductBrand.BrandName,
                    BusinessType = companyProductBrand.BusinessType,
                    CompanyProduct = new CompanyProduct(),
                    CompanyProductBrandDocumentID = companyProductBrand.CompanyProductBrandDocumentID,
                    CompanyProductBrandID = companyProductBrand.CompanyProductBrandID,
                    CompanyProductID = companyProductBrand.CompanyProductID,
                    CreatedBy = companyProductBrand.CreatedBy,
                    DateCreated = companyProductBrand.DateCreated,
                    FactoryAddress = companyProductBrand.FactoryAddress,
                    LastModifiedBy = companyProductBrand.LastModifiedBy,
                    LastModifiedDate = companyProductBrand.LastModifiedDate,
                    ManufacturingProcess = companyProductBrand.ManufacturingProcess,
                    PackagingSpecifications = companyProductBrand.PackagingSpecifications,
                    ProductComponent = companyProductBrand.ProductComponent,
                    ProductDescription = companyProductBrand.ProductDescription,
                    ProductPhotoID = productPhotoDocument != null ? productPhotoDocument.DocumentID : "",
                    ProductTypeID = companyProductBrand.ProductTypeID,
                    Documents = documents
                };

                // Unlike Create, this partial view receives the view model rather than the entity.
                return PartialView(brandViewModel);
            }
            catch (Exception)
            {
                
            }

            return new JsonResult
            {
                Data = new { Status = 404, Message = "Not Found" },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
        }

        [HttpPost]
        [Authorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(CompanyProductBrandView companyProductBrandView, HttpPostedFileBase[] _files)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return Redirect(ViewBag.BaseUrl + "/admin/pendingproduct/" + companyProductBrandView.CompanyProductID);
                }
                // FindAsync by the posted CompanyProductBrandID. A missing row gives 404 and
                // nothing is saved.
                var companyProductBrand = await db.CompanyProductBrands.FindAsync(companyProductBrandView.CompanyProductBrandID);
                if (companyProductBrand == null) return HttpNotFound();
                // SetValues copies every property of the posted object whose name matches an
                // entity property onto the tracked entity. Properties the posted object lacks keep
                // their stored values.
                db.Entry(companyProductBrand).CurrentValues.SetValues(companyProductBrandView);
                // Set after SetValues so the posted object cannot supply its own modification
                // stamp.
                companyProductBrand.LastModifiedBy = "";
                companyProductBrand.LastModifiedDate = DateTime.Now;
                await db.SaveChangesAsync();
            }
            catch (Exception)
            {
                throw;
            }


            return Redirect(ViewBag.BaseUrl + "/admin/pendingproduct/" + companyProductBrandView.CompanyProductID);

        }

        // GET: CompanyProductBrands/Delete/5
        public async Task<ActionResult> Delete(long? id)
        {
            // A GET with no id gets 400 before any lookup.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            CompanyProductBrand companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
            if (companyProductBrand == null)
            {
                return HttpNotFound();
            }
            // Shows the confirmation page; nothing is deleted on GET.
            return View(companyProductBrand);
        }

        // POST: CompanyProductBrands/Delete/5
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> DeleteConfirmed(long id)
        {
            CompanyProductBrand companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
            if (companyProductBrand == null) return HttpNotFound();
            // Removes only the brand row. Documents keyed by its CompanyProductBrandDocumentID are
            // not touched here.
            db.CompanyProductBrands.Remove(companyProductBrand);
            await db.SaveChangesAsync();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Loads a brand and renders a partial view with the product dropdown set to its product.
        /// </summary>
        public async Task<ActionResult> PreviewDocument(long? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var companyProductBrand = await db.CompanyProductBrands.FindAsync(id);
            if (companyProductBrand == null)
            {
                return HttpNotFound();
            }

            // Same product SelectList as Edit, with the brand's CompanyProductID preselected.
            ViewData["CompanyProductID"] = new SelectList(db.CompanyProducts, "CompanyProductID", "ProductName", companyProductBrand.CompanyProductID);


            return PartialView(companyProductBrand);
        }

        protected override void Dispose(bool disposing)
        {
            // The context is released only when disposing managed resources, not on a finalizer
            // pass.
            if (disposing)
            {
                db.Dispose();
            }
            // Called after db.Dispose so the base Controller disposes its own resources last.
            base.Dispose(disposing);
        }
    }
}
