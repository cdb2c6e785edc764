/*
 * Two states, Active 0 and Close 1, with no Description attributes.
 */
namespace EvneVan.Web.CustomEnum
{
    public enum ProductTypeEnum
    {
        Active=0,
        Close=1
    }
}
