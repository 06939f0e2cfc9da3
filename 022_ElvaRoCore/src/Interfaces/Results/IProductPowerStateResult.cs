/*
 * Power state result; the enum is nullable, so a result may carry no state.
 */
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IProductPowerStateResult : IResult
{
  ProductPowerState? ProductPowerState { get; }
}
