/*
 * Selects by a read-only list of Tea2Plus module types.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ModuleTypeFilter : IModuleTypeFilter
{
    public IReadOnlyList<Tea2PlusModuleType> ModuleTypes { get; set; }
}
