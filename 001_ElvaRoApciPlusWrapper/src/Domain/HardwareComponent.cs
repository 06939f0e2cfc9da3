namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Settable record of a module type with its optional part number, revision and serial number, plus
/// an optional exception.
/// </summary>
public class HardwareComponent : IHardwareComponent
{
    public Tea2PlusModuleType ModuleType { get; set; }

    public string? PartNumber { get; set; }

    public string? Revision { get; set; }

    public string? SerialNumber { get; set; }

    public Exception? Exception { get; set; }
}
