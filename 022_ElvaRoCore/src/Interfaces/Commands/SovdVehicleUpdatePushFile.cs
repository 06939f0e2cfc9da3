namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Represents a file to push as part of a push operation.
/// </summary>
public class SovdVehicleUpdatePushFile : ISovdVehicleUpdatePushFile
{
    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets the type of the file.
    /// </summary>
    public SovdVehicleUpdatePushFileType Type { get; set; }

    /// <summary>
    /// Gets the SHA256 hash of the file (as hexadecimal).
    /// </summary>
    public string Sha256 { get; set; }
}
