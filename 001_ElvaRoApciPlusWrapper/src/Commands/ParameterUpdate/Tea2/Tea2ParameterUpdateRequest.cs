/*
 * Holds the settings for a Tea2 parameter update: connection and priority, data source,
 * fingerprint, parameter context, update properties, and an ordered list of node/parameter pairs
 * whose values the handler writes.
 */
using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;

/// <summary>
/// Parameters is a list of pairs rather than a dictionary, so one node can appear with several
/// parameters.
/// </summary>
public class Tea2ParameterUpdateRequest : IRequest<ITea2ParameterUpdateResponse>
{
    /// <inheritdoc />
    public IConnection? Connection { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }

    /// <inheritdoc />
    public IDataSource? DataSource { get; set; }

    /// <inheritdoc />
    public ITea2Fingerprint? Fingerprint { get; set; }

    /// <inheritdoc />
    public IParameterContext? ParameterContext { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<KeyValuePair<ITea2Node, ITea2Parameter>>? Parameters { get; set; }

    /// <inheritdoc />
    public IParameterUpdateProperties? Properties { get; set; }
}
