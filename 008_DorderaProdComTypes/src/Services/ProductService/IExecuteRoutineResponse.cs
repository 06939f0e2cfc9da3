/*
 * Routine execution response with a nullable status byte and a returned value.
 */
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IExecuteRoutineResponse : IResponse
{
    public byte? StatusByte { get; }

    public IValue Value { get; }
}
