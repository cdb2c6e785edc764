/*
 * Both the ID and the title are raw byte arrays, with no text form given here.
 */
using System.Web;

namespace EvneVan.Web.Models
{
    public class WarehouseInspectionChecklist
    {
        public byte[] InspectionChecklistID { get; set; }
        public byte[] Title { get; set; }
    }
}
