/*
 * The concrete component list. Items can be added only within this assembly and are always
 * appended, so indexes follow insertion order.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Tea2.ValueRecord;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2.Entities
{
    public class Components : ComponentCollection<Component>
    {
        internal void Add(ModuleType moduleType, string caption, string partnumber, string issue)
        {
            list.Add(new Component(moduleType, caption, partnumber, issue));
        }

        internal void Add(ModuleType type, string caption, string partnumber)
        {
            Add(type, caption, partnumber, null);
        }

      
        internal void AddCsw(string partnumber, string caption, Component[] subCsws)
        {    
            // ModuleType is fixed to CSW. CswComponent takes partnumber before caption and swaps
            // them back when it calls the base constructor.
            list.Add(new CswComponent(ModuleType.CSW, partnumber, caption, subCsws));
        }
        
        public List<Component> GetSameModuleType(ModuleType moduleType)
        {
            // Returns a new list in insertion order; a type with no matches gives an empty list.
            return list.Where(x => x.ModuleType == moduleType).ToList();
        }
    }
}
