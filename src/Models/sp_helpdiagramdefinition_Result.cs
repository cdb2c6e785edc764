/*
 * Holds a nullable version number and a raw byte array definition, with no logic.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class sp_helpdiagramdefinition_Result
    {
        public Nullable<int> version { get; set; }
        public byte[] definition { get; set; }
    }
}
