/*
 * Two routine specifications share IRoutineSpecification, one for each communication protocol.
 * Each names a node, a partner identifier and a value, and fixes its CommunicationProtocol so that
 * code holding the interface can tell them apart. The ISO 14229 form adds a diagnostic object
 * identifier. The J1587 form adds a Pcmd and a manual-stop flag.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Routine;

public class Iso14229RoutineSpecification : ValueObjectBase<Iso14229RoutineSpecification, IIso14229RoutineSpecification, IRoutineSpecification>,
                                            IIso14229RoutineSpecification
{
    public string DiagnosticObjectIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    public string PartnerIdentifier { get; set; } = default!;

    [JsonConverter(typeof(NodeConverter))]
    public INode Node { get; set; } = default!;

    /// <summary>
    /// Expression-bodied, so it is computed on each read and cannot be set, not even by a
    /// deserializer.
    /// </summary>
    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;
}

public class J1587RoutineSpecification : ValueObjectBase<J1587RoutineSpecification, IJ1587RoutineSpecification, IRoutineSpecification>, IJ1587RoutineSpecification
{
    [JsonConverter(typeof(NodeConverter))]
    public INode Node { get; set; } = default!;

    public string PartnerIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    public PcmdType Pcmd { get; set; } = default!;

    /// <inheritdoc />
    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

    /// <inheritdoc />
    public bool RequiresManualStop { get; set; }
}
