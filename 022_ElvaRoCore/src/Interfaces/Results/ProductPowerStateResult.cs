/*
 * Reports an optional product power state, null when not set, together with progress and an
 * optional error.
 */
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class ProductPowerStateResult : IProductPowerStateResult
{
    public ProductPowerState? ProductPowerState { get; set; }

    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
