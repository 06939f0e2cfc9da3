/*
 * A component filter that lists the Tea2Plus module types to match.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IModuleTypeFilter : IComponentFilter
    {
        IReadOnlyList<Tea2PlusModuleType> ModuleTypes { get; }
    }
}
