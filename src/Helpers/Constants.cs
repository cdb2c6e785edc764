using EvneVan.Web.CustomEnum;

namespace EvneVan.Web.Helpers
{
    /// <summary>
    /// CompanyProduct.Status values the queries compare with.
    /// </summary>
    public static class STATUS
    {
        public const int DUE_FOR_VERIFICATION = (int)ProductStatus.InProgress;
    }
}

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Document.EnumType values, from DocumentTypeEnum.
    /// </summary>
    public static class DocumentType
    {
        public const int Misc = (int)DocumentTypeEnum.None;
    }

    /// <summary>
    /// JSON answer carrying one value.
    /// </summary>
    public class MessageModel<T>
    {
        public MessageModel(T data) { Data = data; }
        public T Data { get; set; }
    }

    /// <summary>
    /// JSON answer carrying a code and a message.
    /// </summary>
    public class MessageModel<T1, T2>
    {
        public MessageModel(T1 code, T2 message) { Code = code; Message = message; }
        public T1 Code { get; set; }
        public T2 Message { get; set; }
    }
}
