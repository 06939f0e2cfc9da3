/*
 * Read-only list of Tea2PlusParameter built over the given list, with an extra indexer that finds
 * a parameter by its Id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class ParameterCollection : ReadOnlyCollection<Tea2PlusParameter>
    {
        internal ParameterCollection(IList<Tea2PlusParameter> list) : base(list)
        {
        }

        public Tea2PlusParameter this[Tea2PlusParameterId id]
        {
            get
            {
                // Returns null when no Id matches and throws when more than one does.
                return this.SingleOrDefault(x => x.Id.Equals(id));
            }
        }
    }
}
