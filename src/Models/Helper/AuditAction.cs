/*
 * Writes before-and-after snapshots of an object change to the database. Both CreateAuditTrail
 * overloads compare the old and new objects with CompareNETObjects, turn each reported difference
 * into an AuditDelta, and serialize both objects and the delta list to JSON with Newtonsoft. The
 * first overload saves an AuditTable row keyed by action type and record ID. The second saves an
 * AuditEvent row tagged with the user, action and controller.
 */
using KellermanSoftware.CompareNetObjects;
using System;
using System.Collections.Generic;
using System.Web;

namespace EvneVan.Web.Models.Helper
{
    public class AuditAction
    {
        /// <summary>
        /// One context serves every call on this instance. Rows saved earlier stay tracked by it,
        /// and a row whose SaveChanges threw remains pending for the next save.
        /// </summary>
        ApplicationContext context = new ApplicationContext();
        public void CreateAuditTrail(AuditActionType Action, int KeyFieldID, object OldObject, Object NewObject)
        {
            CompareLogic compareLogic = new CompareLogic();
            // Caps the comparison at 99 differences, so an object pair with more changes records
            // at most 99 deltas.
            compareLogic.Config.MaxDifferences = 99;

            //Get the differences between the two objects.
            ComparisonResult result = compareLogic.Compare(OldObject, NewObject);


            List<AuditDelta> deltas = new List<AuditDelta>();
            //Loop through the differences returned.
            foreach (Difference item in result.Differences)
            {
                AuditDelta delta = new AuditDelta();
                //CompareNETObjects 4.x names the property without the leading dot that older versions put before it.
                delta.FieldName = item.PropertyName.TrimStart('.');

                delta.ValueBefore = item.Object1Value;
                delta.ValueAfter = item.Object2Value;

                deltas.Add(delta);
            }
            AuditTable table = new AuditTable();
            table.AuditActionTypeENUM = (int)Action;
            // Uses NewObject's type name, or OldObject's when NewObject is null; if both are null
            // the stored name is null.
            table.DataModel = (NewObject ?? OldObject)?.GetType().Name;
            table.DateTimeStamp = DateTime.Now;
            table.KeyFieldID = KeyFieldID.ToString();
            // Newtonsoft serializes a null object as the text "null", so a one-sided change still
            // stores a value on each side.
            table.ValueBefore = Newtonsoft.Json.JsonConvert.SerializeObject(OldObject); 
            table.ValueAfter = Newtonsoft.Json.JsonConvert.SerializeObject(NewObject); 
            table.Changes = Newtonsoft.Json.JsonConvert.SerializeObject(deltas);
            context.AuditTables.Add(table);
            context.SaveChanges();
        }

        public void CreateAuditTrail(string UserID, string ActionName, string ControllerName, object OldObject, Object NewObject)
        {
            CompareLogic compareLogic = new CompareLogic();
            compareLogic.Config.MaxDifferences = 99;

            //Get the differences between the two objects.
            ComparisonResult result = compareLogic.Compare(OldObject, NewObject);


            List<AuditDelta> deltas = new List<AuditDelta>();
            //Loop through the differences returned.
            foreach (Difference item in result.Differences)
            {
                AuditDelta delta = new AuditDelta();
                //CompareNETObjects 4.x names the property without the leading dot that older versions put before it.
                delta.FieldName = item.PropertyName.TrimStart('.');

                delta.ValueBefore = item.Object1Value;
                delta.ValueAfter = item.Object2Value;

                deltas.Add(delta);
            }
            AuditEvent appData = new AuditEvent()
            {
                Action = ActionName,
                Controler = ControllerName,
                DatePerformed = DateTime.Now,
                UserID = UserID,
                Id = Guid.NewGuid(),
                NewRecord = Newtonsoft.Json.JsonConvert.SerializeObject(NewObject),
                PreviousRecord = Newtonsoft.Json.JsonConvert.SerializeObject(OldObject),
                EventChange = Newtonsoft.Json.JsonConvert.SerializeObject(deltas),
            };

            context.AuditEvents.Add(appData);
            context.SaveChanges();
        }
    }
}
