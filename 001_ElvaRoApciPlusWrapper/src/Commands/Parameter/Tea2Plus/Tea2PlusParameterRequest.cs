/*
 * Holds the mutable settings for a Tea2Plus parameter read. It implements both the generic request
 * contract, which ties it to ITea2PlusParameterResponse, and the parameter request contract typed
 * by node, filter and fingerprint. It has no logic of its own, and its handler maps the whole
 * object onto the library's own request type.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using System.Diagnostics.CodeAnalysis;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;

[SuppressMessage("ReSharper", "CommentTypo")]
public class Tea2PlusParameterRequest : IRequest<ITea2PlusParameterResponse>,
                                        IParameterRequest<ITea2PlusNode, ITea2PlusParameterFilter, ITea2PlusFingerprint>
{
    /// <inheritdoc />
    public IConnection? Connection { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }

    /// <inheritdoc />
    public ITea2PlusFingerprint? Fingerprint { get; set; }

    /// <inheritdoc />
    public IParameterContext? ParameterContext { get; set; }

    /// <inheritdoc />
    public ITea2PlusNode? Node { get; set; }

    /// <inheritdoc />
    public ParameterProperty? Properties { get; set; }

    /// <inheritdoc />
    public IFilterExpression<ITea2PlusParameterFilter>? Filter { get; set; }

    /// <inheritdoc />
    public IDataSource? DataSource { get; set; }

    /// <inheritdoc />
    public bool AbortOnError { get; set; }

    /// <inheritdoc />
    public bool AbortOnAdapterError { get; set; }

    /// <inheritdoc />
    public ParameterAccessType PreferredAccessType { get; set; }

    /// <inheritdoc />
    public bool DisableDtcControl { get; set; }
}
