/*
 * Holds the settings for a Tea2 parameter control run: connection and priority, the ControlAction
 * to perform, the data source and fingerprint, the single Tea2 parameter used as InputOutput, and
 * the target node.
 */
using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;

/// <summary>
/// Implements only the generic request contract, not IParameterControlRequest.
/// </summary>
public class Tea2ParameterControlRequest : IRequest<ITea2ParameterControlResponse>
{
    /// <inheritdoc />
    public IConnection? Connection { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }

    /// <summary>
    /// The requested action.
    /// </summary>
    public ControlAction Action { get; set; }

    /// <inheritdoc />
    public IDataSource? DataSource { get; set; }

    /// <inheritdoc />
    public IFingerprint? Fingerprint { get; set; }

    /// <inheritdoc />
    public ITea2Parameter? InputOutput { get; set; }

    /// <inheritdoc />
    public ITea2Node? Node { get; set; }
}
