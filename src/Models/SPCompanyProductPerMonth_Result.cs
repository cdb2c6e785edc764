/*
 * Holds one nullable Count paired with one nullable Month value.
 */
using System;
using System.Web;

namespace EvneVan.Web.Models
{
    public class SPCompanyProductPerMonth_Result
    {
        public Nullable<int> Count { get; set; }
        public Nullable<int> Month { get; set; }
    }
}
