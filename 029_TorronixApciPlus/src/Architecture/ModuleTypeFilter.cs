/*
 * Carries a list of module types as a component filter, created empty or seeded from a sequence.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture
{
    public class ModuleTypeFilter : IComponentFilter
    {
        public List<ModuleType> ModuleTypes { get; } = new List<ModuleType>();

        public ModuleTypeFilter()
        {
        }

        public ModuleTypeFilter(IEnumerable<ModuleType> moduleTypes)
        {
            ModuleTypes.AddRange(moduleTypes);
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The clone gets its own List filled from this one, so adding to either filter leaves the
        /// other unchanged.
        /// </summary>
        public ModuleTypeFilter Clone() => new ModuleTypeFilter(ModuleTypes);
    }
}
