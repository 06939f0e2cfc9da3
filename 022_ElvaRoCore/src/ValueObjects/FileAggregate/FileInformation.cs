using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FileAggregate
{
    /// <summary>
    /// Represents a file information.
    /// </summary>
    public class FileInformation
        : ValueObjectBase<FileInformation, IFileInformation>, IFileInformation
    {
        /// <summary>
        /// Gets or sets the unique ID of the file.
        /// </summary>
        public string FileIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the file destination name.
        /// </summary>
        public string DestinationName { get; set; }
    }
}
