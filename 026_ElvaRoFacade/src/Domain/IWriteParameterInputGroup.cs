// The write inputs of one node, parameter by parameter, that
// ArrayExtensions.Group builds before they are mapped to the core's write parameter input.
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;

namespace ElvaRo.Facade.Domain;

internal interface IWriteParameterInputGroup
{
    INodeIdentifier NodeIdentifier { get; }

    IReadOnlyDictionary<IParameterIdentifier, IValue> Parameters { get; }
}

internal class WriteParameterInputGroup : IWriteParameterInputGroup
{
    public INodeIdentifier NodeIdentifier { get; set; } = default!;

    public IReadOnlyDictionary<IParameterIdentifier, IValue> Parameters { get; set; } = default!;
}
