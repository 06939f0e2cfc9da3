/*
 * Narrows a fault request's filter and properties to specific types, and the new members hide the
 * base ones.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault;

public interface IFaultRequest<out TFilter, out TFaultRequestProperties> : IFaultRequest
where TFilter : IFaultFilter
where TFaultRequestProperties : IFaultProperties
{
    new TFilter? Filter { get; }

    new TFaultRequestProperties Properties { get; }
}
