using System;

namespace EvneVan.Web.Models.Helper
{
    /// <summary>
    /// One audited change of an entity, with the changed fields as a JSON list of AuditDelta.
    /// </summary>
    public class AuditTable
    {
        public long AuditTableID { get; set; }
        public int AuditActionTypeENUM { get; set; }
        public string DataModel { get; set; }
        public string KeyFieldID { get; set; }
        public DateTime DateTimeStamp { get; set; }
        public string ValueBefore { get; set; }
        public string ValueAfter { get; set; }
        public string Changes { get; set; }
    }

    /// <summary>
    /// One changed field between two versions of an object.
    /// </summary>
    public class AuditDelta
    {
        public string FieldName { get; set; }
        public string ValueBefore { get; set; }
        public string ValueAfter { get; set; }
    }

    /// <summary>
    /// A controller action a user performed, with the records before and after it.
    /// </summary>
    public class AuditEvent
    {
        public Guid Id { get; set; }
        public string UserID { get; set; }
        public string Action { get; set; }
        public string Controler { get; set; }
        public DateTime DatePerformed { get; set; }
        public string PreviousRecord { get; set; }
        public string NewRecord { get; set; }
        public string EventChange { get; set; }
    }
}
