using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// The <see cref="UpdatePackageInfo" /> class defines the information about updatePackage.
    /// </summary>
    public class UpdatePackageInfo : ValueObjectBase<UpdatePackageInfo, IUpdatePackageInfo, IResponse>, IUpdatePackageInfo
    {
        /// <inheritdoc />
        public string? UpdatePackageId { get; set; }

        /// <inheritdoc />
        public string? UpdateName { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<Origins>? Origins { get; set; }

        /// <inheritdoc />
        public string? Notes { get; set; }

        /// <inheritdoc />
        public string? UserActivity { get; set; }

        /// <inheritdoc />
        public string? Preconditions { get; set; }

        /// <inheritdoc />
        public string? ExecutionConditions { get; set; }

        /// <inheritdoc />
        public ulong? Duration { get; set; }

        /// <inheritdoc />
        public long? Size { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }
    }
}
