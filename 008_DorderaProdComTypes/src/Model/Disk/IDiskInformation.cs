using System;

namespace Dordera.ProdCom.Types.Model.Disk;

/// <summary>
///     An interface for a disk information.
/// </summary>
public interface IDiskInformation : IEquatable<IDiskInformation>
{
    /// <summary>
    ///     Gets the name of the disk.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the file system of the disk.
    /// </summary>
    string FileSystem { get; }

    /// <summary>
    ///     Gets the available free space on the disk, in bytes.
    /// </summary>
    long AvailableFreeSpace { get; }
}
