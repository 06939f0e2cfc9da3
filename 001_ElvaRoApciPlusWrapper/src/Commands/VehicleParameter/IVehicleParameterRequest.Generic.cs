/*
 * Adds an optional filter expression over the given parameter filter type to the vehicle parameter
 * request.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameter;

public interface IVehicleParameterRequest<TParameterFilter> : IVehicleParameterRequest
where TParameterFilter : IParameterFilter
{
    IFilterExpression<TParameterFilter>? Filter { get; }

}
