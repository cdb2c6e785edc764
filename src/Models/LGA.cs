/*
 * Entity with an integer Id, a name and a StateId linking it to one State, plus virtual
 * navigations that Entity Framework can load lazily.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace EvneVan.Web.Models
{
    // This class represents LGA of a State.
    public class LGA
    {
        public LGA()
        {
            // Starting both collections as empty sets lets a new instance take related items
            // without a null check.
            this.Companies = new HashSet<Company>();
            this.CompanyTemps = new HashSet<CompanyTemp>();
        }

        public int Id { get; set; }
        public string LGAName { get; set; }
        public int StateId { get; set; }

        public virtual ICollection<Company> Companies { get; set; }
        public virtual ICollection<CompanyTemp> CompanyTemps { get; set; }
        public virtual State State { get; set; }
    }
}
