/*
 * Fault request inputs: connection, data source, optional filter, properties and a priority.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault;

public interface IFaultRequest
{
    IConnection Connection { get; }

    IDataSource DataSource { get; }

    IFaultFilter? Filter { get; }

    IFaultProperties Properties { get; }

    int Priority { get; }
}
