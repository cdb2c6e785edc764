/*
 * State entity with an integer ID and a name, two company collections and a single virtual LGA
 * navigation.
 */
using System.Collections.Generic;
using System.Web;

namespace EvneVan.Web.Models
{
    // This represents a State.
    public class State
    {
        public State()
        {
            // The constructor sets both collections to empty HashSets, so items can be added right
            // away without a null check.
            this.Companies = new HashSet<Company>();
            this.CompanyTemps = new HashSet<CompanyTemp>();
        }

        public int StateID { get; set; }
        public string StateName { get; set; } 
        public virtual ICollection<Company> Companies { get; set; }
        public virtual ICollection<CompanyTemp> CompanyTemps { get; set; }

        public virtual LGA LGA { get; set; }
    }
}
