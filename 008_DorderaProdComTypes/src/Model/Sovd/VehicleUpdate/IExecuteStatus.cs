using System;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// Status of an update run; every field may be null.
    /// </summary>
    public interface IExecuteStatus : IResponse, IEquatable<IExecuteStatus>
    {
        /// <summary>
        /// Given phase of the execution status (null if not specified)
        /// </summary>
        public ExecutePhase? Phase { get; }

        /// <summary>
        /// Status of the execution (null if not specified)
        /// </summary>
        public ExecuteStatusType? Status { get; }

        /// <summary>
        /// Description of the update step with status and error details (null if not specified)
        /// </summary>
        public string Step { get; }

        /// <summary>
        /// States of the execution process (null if not specified)
        /// </summary>
        public ExecuteState? State { get; }

        /// <summary>
        /// Provides error detail when update process fails to finish properly (null if not specified)
        /// </summary>
        public IProdComError Error { get; }
    }
}
