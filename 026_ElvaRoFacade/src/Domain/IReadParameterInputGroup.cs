// The read inputs of one node (or of no node) that ProdComService gathers
// before they are mapped to the core's list parameter input.
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;

namespace ElvaRo.Facade.Domain;

internal interface IReadParameterInputGroup
{
    INodeIdentifier? NodeIdentifier { get; }

    IReadOnlyList<ReadParameterType?>? ReadParameterTypes { get; }

    IReadOnlyList<IParameterIdentifier>? ParameterIdentifiers { get; }

    IReadOnlyList<string>? GroupIds { get; }
}

internal class ReadParameterInputGroup : IReadParameterInputGroup
{
    public INodeIdentifier? NodeIdentifier { get; set; }

    public IReadOnlyList<ReadParameterType?>? ReadParameterTypes { get; set; }

    public IReadOnlyList<IParameterIdentifier>? ParameterIdentifiers { get; set; }

    public IReadOnlyList<string>? GroupIds { get; set; }
}
