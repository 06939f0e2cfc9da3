/*
 * Parameter control request inputs. Unlike the parameter request, ParameterContext is not
 * nullable, while fingerprint, node and properties may be null.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl;

public interface IParameterControlRequest
{
    IConnection Connection { get; }

    int Priority { get; }

    IFingerprint? Fingerprint { get; }

    IParameterContext ParameterContext { get; }

    INode? Node { get; }

    IDataSource DataSource { get; }

    ParameterProperty? Properties { get; }

    bool AbortOnError { get; }

    bool AbortOnAdapterError { get; }
}
