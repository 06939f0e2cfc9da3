#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Error;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the fault readout information.
    /// </summary>
    public class FaultsReadout : ValueObjectBase<FaultsReadout, IFaultsReadout>, IFaultsReadout
    {
        /// <summary>
        ///     The fault information readout.
        /// </summary>
        [JsonConverter(typeof(FaultConverter))]
        public IFault Fault { get; set; } = null!;

        /// <summary>
        ///     The J1939 Malfunction Indicator Lamps information readout.
        /// </summary>
        [JsonConverter(typeof(J1939LampsConverter))]
        public IJ1939Lamps? Lamps { get; set; }

        /// <summary>
        ///     Contains Error information if the readout was unsuccessful.
        /// </summary>
        [JsonConverter(typeof(ProdComErrorConverter))]
        public IProdComError? ReadoutError { get; set; }
    }
}
