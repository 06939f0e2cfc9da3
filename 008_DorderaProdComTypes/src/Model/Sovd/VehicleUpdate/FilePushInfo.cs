using System;
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// The <see cref="FilePushInfo" /> class defines the information about file.
    /// </summary>
    public class FilePushInfo : ValueObjectBase<FilePushInfo, IFilePushInfo>, IFilePushInfo
    {
        /// <inheritdoc />
        public string? Name { get; set; }

        /// <inheritdoc />
        public FilePushFileType Type { get; set; }

        /// <inheritdoc />
        public string? Sha256 { get; set; }
    }
}
