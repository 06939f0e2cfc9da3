namespace ElvaRo.Core.ValueObjects.DiskAggregate;

/// <summary>
/// Represents information about a storage device, including its name, file system, and available free space.
/// </summary>
public interface IDiskInformation : IEquatable<IDiskInformation>
{
    /// <summary>
    /// Gets the name or label of the storage device.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the file system type used by the storage device (for example, NTFS or FAT32).
    /// </summary>
    public string FileSystem { get; }

    /// <summary>
    /// Gets the amount of available free space on the storage device, measured in bytes.
    /// </summary>
    /// <remarks>Use this property to determine how much space remains available for storing new files or
    /// data on the device. The value reflects the space that is currently free and may change over
    /// time.</remarks>
    public long AvailableFreeSpace { get; }
}
