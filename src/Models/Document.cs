using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Uploaded file; OwnerID ties it to a brand's CompanyProductBrandDocumentID.
    /// </summary>
    public class Document
    {
        public string DocumentID { get; set; }
        public string OwnerID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public int EnumType { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
