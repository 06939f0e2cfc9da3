using System;
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Services.ProductService;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    /// <summary>
    /// The <see cref="ExecuteStatus" /> class defines the parameters of execute status.
    /// </summary>
    public class ExecuteStatus : ValueObjectBase<ExecuteStatus, IExecuteStatus, IResponse>, IExecuteStatus
    {
        /// <inheritdoc />
        public ExecutePhase? Phase { get; set; }

        /// <inheritdoc />
        public ExecuteStatusType? Status { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ProdComErrorConverter))]
        public IProdComError? Error { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }

        /// <inheritdoc />
        public string? Step { get; set; }

        /// <inheritdoc />
        public ExecuteState? State { get; set; }
    }
}
