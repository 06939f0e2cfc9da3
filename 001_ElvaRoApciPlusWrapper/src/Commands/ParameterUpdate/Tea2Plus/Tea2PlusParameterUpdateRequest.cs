/*
 * Holds the settings for a Tea2Plus parameter update. It has the Tea2 update fields except the
 * parameter context, plus a key-off-on-reset flag and a preferred access type, and the handler
 * also uses DataSource to look up metadata for each pair.
 */
using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;

public class Tea2PlusParameterUpdateRequest : IRequest<ITea2PlusParameterUpdateResponse>
{
    /// <inheritdoc />
    public IConnection? Connection { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }

    /// <inheritdoc />
    public IDataSource? DataSource { get; set; }

    /// <inheritdoc />
    public ITea2PlusFingerprint? Fingerprint { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<KeyValuePair<ITea2PlusNode, ITea2PlusParameter>>? Parameters { get; set; }

    /// <inheritdoc />
    public IParameterUpdateProperties? Properties { get; set; }

    public bool UseEcuKeyOffOnReset { get; set; }

    /// <inheritdoc />
    public ParameterAccessType PreferredAccessType { get; set; }
}
