#nullable enable
namespace Dordera.ProdCom.Types.Model.File
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     An file object containing all the file metadata
    /// </summary>
    public class FileInformation : ValueObjectBase<FileInformation, IFileInformation>, IFileInformation
    {
        /// <summary>
        ///     The identifier of the file
        /// </summary>
        public string? FileIdentifier { get; set; }

        /// <summary>
        ///     The name of the file
        /// </summary>
        public string? DestinationName { get; set; }
    }
}
