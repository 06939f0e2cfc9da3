using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json;

namespace GrpcServer.Domain
{
    /// <summary>
    /// Sets the status of one operation package on one chassis, so both the chassis identifier and
    /// the package id are needed.
    /// </summary>
    class UpdateOperationPackageStatusMessage
    {
        /// <summary>
        /// Chassis identifier of the express.
        /// </summary>
        [JsonConverter(typeof(ChassisIdentifierConverter))]
        public IChassisIdentifier ChassisIdentifier { get; set; }

        /// <summary>
        /// Unique identifier of the operation package, i.e. 'reprogramming-package-temporary-creation'.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// New status of the package.
        /// </summary>
        public OperationPackageStatus Status { get; set; }

    }
}
