/*
 * Document kinds with implicit values 0 to 10, each with a Description for display. None is last,
 * so a default value of this type is ProductWarranty, not None.
 */
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public enum DocumentTypeEnum
    {

        [Description("Product Warranty Document")]
        ProductWarranty,
        [Description("Product Photo")]
        ProductPhoto,
        [Description("Certificate of Analysis From Manufacturer")]
        ManufacturerCertificateOfAnalysis,
        [Description("Product Literature Document")]
        ProductLiterature,
        [Description("Standards/Specification Document")]
        ProductSpecification,
        [Description("Manufacturing/Franchise Agreement Document")]
        FranchiseAgreement,
        [Description("Trademark Certificate Document")]
        TrademarkCertificate,
        [Description("Power of Attorney Document")]
        PowerOfAttorney,
        [Description("Certificate of Free Sale Document")]
        CertificateOfFreeSale,
        [Description("Certificate of Incorporation")]
        CertificateOfIncorporation,
        /// <summary>
        /// Adding a member above None changes None's value from 10.
        /// </summary>
        [Description("None")]
        None
    }
}
