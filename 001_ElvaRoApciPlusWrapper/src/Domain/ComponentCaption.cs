/*
 * Pairs an ITextPropertyValue caption with a part number and a Tea2Plus module type.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ComponentCaption : IComponentCaption
    {
        public ITextPropertyValue Caption { get; set; }
        public string PartNumber { get; set; }
        public Tea2PlusModuleType ModuleType { get; set; }
    }
}
