using System;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// The <see cref="FilePushStatus" /> class defines the status information of file push.
    /// </summary>
    public class FilePushStatus : ValueObjectBase<FilePushStatus, IFilePushStatus, IResponse>, IFilePushStatus
    {
        /// <inheritdoc />
        public string? UpdatePackageId { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }
    }
}
