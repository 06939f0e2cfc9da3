#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Parameter;
    using Dordera.ProdCom.Types.Model.Value;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding one parameter value of an ISO 14229 fault snapshot record.
    /// </summary>
    public class Iso14229FaultSnapshotData : ValueObjectBase<Iso14229FaultSnapshotData, IIso14229FaultSnapshotData>, IIso14229FaultSnapshotData
    {
        /// <summary>
        /// The converter chooses the concrete IParameterIdentifier type, which Json.NET cannot
        /// create from the interface.
        /// </summary>
        [JsonConverter(typeof(ParameterIdentifierConverter))]
        public IParameterIdentifier ParameterIdentifier { get; set; } = null!;

        /// <summary>
        /// The converter chooses the concrete IValue type.
        /// </summary>
        [JsonConverter(typeof(ValueConverter))]
        public IValue Value { get; set; } = null!;

        public SnapshotRecordType SnapshotRecordType { get; set; }
    }
}
