using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter;

public interface IParameterRequest<out TNode, out TParameterFilter, out TFingerprint> : IParameterRequest
where TNode : INode
where TParameterFilter : IParameterFilter
where TFingerprint : IFingerprint
{
    new TNode? Node { get; }

    IFilterExpression<TParameterFilter>? Filter { get; }

    new TFingerprint? Fingerprint { get; }

    /// <summary>
    /// These explicit members expose the typed node and fingerprint through the untyped interface,
    /// so both views stay in sync.
    /// </summary>
    INode? IParameterRequest.Node => Node;

    IFingerprint? IParameterRequest.Fingerprint => Fingerprint;
}
