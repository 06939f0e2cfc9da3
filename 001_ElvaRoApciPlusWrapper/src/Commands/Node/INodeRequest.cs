/*
 * Node request inputs: connection, data source, filter, properties and priority, none of them
 * marked nullable.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node;

public interface INodeRequest
{
    IConnection Connection { get; }

    IDataSource DataSource { get; }

    INodeRequestFilter Filter { get; }

    INodeRequestProperties Properties { get; }

    int Priority { get; }

}
