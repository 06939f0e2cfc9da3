using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// Details of an update package; most fields may be null.
    /// </summary>
    public interface IUpdatePackageInfo : IResponse, IEquatable<IUpdatePackageInfo>
    {
        /// <summary>
        /// Identification of the update package
        /// </summary>
        public string UpdatePackageId { get; }

        /// <summary>
        /// Name of the update given by the Software House (null if not specified)
        /// </summary>
        public string UpdateName { get; }

        /// <summary>
        /// Definition of the origin for which the operation can be executed (null if not specified)
        /// </summary>
        public IReadOnlyList<Origins> Origins { get; }

        /// <summary>
        /// General notes about the update (null if not specified)
        /// </summary>
        public string Notes { get; }

        /// <summary>
        /// Description of user activity (null if not specified)
        /// </summary>
        public string UserActivity { get; }

        /// <summary>
        /// Preconditions to fulfil before executing the operation (null if not specified)
        /// </summary>
        public string Preconditions { get; }

        /// <summary>
        /// Conditions to be fulfilled while the update is being executed (null if not specified)
        /// </summary>
        public string ExecutionConditions { get; }

        /// <summary>
        /// Vehicle in service time in second for which the update would be valid (null if not specified)
        /// </summary>
        public ulong? Duration { get; }

        /// <summary>
        /// Total package size in Byte (null if not specified)
        /// </summary>
        public long? Size { get; }
    }
}
