using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;

/// <summary>
/// Reads the parameters of one Tea2 node that the filter selects.
/// </summary>
public class Tea2ParameterRequest : IRequest<ITea2ParameterResponse>,
                                    IParameterRequest<ITea2Node, ITea2ParameterFilter, ITea2Fingerprint>
{
    public IConnection? Connection { get; set; }

    public int Priority { get; set; }

    /// <summary>
    /// Node and Fingerprint also serve the untyped IParameterRequest view via the generic
    /// interface's explicit members.
    /// </summary>
    public ITea2Fingerprint? Fingerprint { get; set; }

    public IParameterContext? ParameterContext { get; set; }

    public ITea2Node? Node { get; set; }

    public ParameterProperty? Properties { get; set; }

    public IFilterExpression<ITea2ParameterFilter>? Filter { get; set; }

    /// <summary>
    /// This is the domain IDataSource, as fixed by the alias above, not another type of that name.
    /// </summary>
    public IDataSource? DataSource { get; set; }

    public bool AbortOnError { get; set; }

    public bool AbortOnAdapterError { get; set; }
}
