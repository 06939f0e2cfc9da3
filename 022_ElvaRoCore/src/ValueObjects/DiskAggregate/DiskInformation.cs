using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.DiskAggregate
{
    /// <summary>
    /// Represents a disk information.
    /// </summary>
    public class DiskInformation
        : ValueObjectBase<DiskInformation, IDiskInformation>, IDiskInformation
    {
        /// <summary>
        /// Gets or sets the name of the disk.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the file system of the drive.
        /// </summary>
        public string FileSystem { get; set; }

        /// <summary>
        /// Gets or sets the total available free space of the drive in bytes.
        /// </summary>
        public long AvailableFreeSpace { get; set; }
    }
}
