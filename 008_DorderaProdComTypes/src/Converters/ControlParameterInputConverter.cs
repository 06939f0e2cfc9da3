/*
 * Pairs IControlParameterInput with ControlParameterInput through JsonConverterBase; no members.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters
{
    public class ControlParameterInputConverter : JsonConverterBase<IControlParameterInput, ControlParameterInput>
    {
    }
}
