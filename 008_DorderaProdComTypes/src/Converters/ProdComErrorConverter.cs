using Dordera.ProdCom.Types.Model.Error;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType, TImplementationType}" />
public class ProdComErrorConverter : JsonConverterBase<IProdComError, ProdComError>
{
}
