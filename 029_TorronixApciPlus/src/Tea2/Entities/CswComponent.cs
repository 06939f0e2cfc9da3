/*
 * A component that also owns a read-only list of sub-components.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Tea2.Entities
{
    public class CswComponent : Component
    {
        List<Component> subCsws = new List<Component>();

        public CswComponent(ModuleType moduleType, string partNumber, string caption, Component[] subCSWs) : base(moduleType, caption, partNumber)
        {
            // A null array leaves the list empty. Entries are copied in, so later changes to the
            // array are not seen.
            if (subCSWs != null) subCsws.AddRange(subCSWs);
        }

        public ReadOnlyCollection<Component> SubCSWs { get { return subCsws.AsReadOnly(); }}
    }
}
