/*
 * Vehicle parameter request inputs, like the parameter request but with an optional vehicle in
 * place of a node. Fingerprint, context and properties are also optional.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameter;

public interface IVehicleParameterRequest
{
    IConnection Connection { get; }

    int Priority { get; }

    IFingerprint? Fingerprint { get; }

    IParameterContext? ParameterContext { get; }

    IDataSource DataSource { get; }

    ParameterProperty? Properties { get; }

    IVehicle? Vehicle { get; }

    bool AbortOnError { get; }

    bool AbortOnAdapterError { get; }
}
