/*
 * Caption text tied to a part number and a Tea2Plus module type.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IComponentCaption
    {
        ITextPropertyValue Caption { get; }
        string PartNumber { get; }
        Tea2PlusModuleType ModuleType { get; }
    }
}
