/*
 * Parameter request inputs, where fingerprint, parameter context, node and properties may be null.
 * Two flags set abort behaviour, one for general errors and one for adapter errors.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter;

public interface IParameterRequest
{
    IConnection Connection { get; }

    int Priority { get; }

    IFingerprint? Fingerprint { get; }

    IParameterContext? ParameterContext { get; }

    INode? Node { get; }

    IDataSource DataSource { get; }

    ParameterProperty? Properties { get; }

    bool AbortOnError { get; }

    bool AbortOnAdapterError { get; }
}
