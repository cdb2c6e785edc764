using System;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Mail template looked up by Name; the body may hold {{ActivationLink}}.
    /// </summary>
    public class EmailTemplate
    {
        public long EmailTemplateID { get; set; }
        public string Name { get; set; }
        public string Subject { get; set; }
        [System.Web.Mvc.AllowHtml]
        public string Body { get; set; }
    }
}
