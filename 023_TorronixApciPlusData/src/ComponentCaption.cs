using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Caption of the component with the given part number and module type, as GetCaptions returns it.
/// </summary>
internal class ComponentCaption(TextPropertyValue caption, string partNumber, ModuleType moduleType) : IComponentCaption
{
    public TextPropertyValue Caption { get; } = caption;

    public string PartNumber { get; } = partNumber;

    public ModuleType ModuleType { get; } = moduleType;
}
