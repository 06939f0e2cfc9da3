using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl;

/// <summary>
/// Defines a request for adjusting a parameter's value while the ECU is actively running.
/// </summary>
/// <typeparam name="TNode">The type of node.</typeparam>
/// <typeparam name="TParameterFilter">The type of parameter filter.</typeparam>
/// <typeparam name="TFingerprint">The type of fingerprint.</typeparam>
public interface IParameterControlRequest<out TNode, out TParameterFilter, TFingerprint> : IParameterControlRequest
    where TNode : INode
    where TParameterFilter : IParameterFilter
    where TFingerprint : IFingerprint
{
    /// <summary>
    /// These typed members shadow the base members, and the explicit implementations below forward
    /// to them.
    /// </summary>
    TNode? Node { get; }
    IFilterExpression<TParameterFilter>? Filter { get; }
    TFingerprint? Fingerprint { get; }

    /// <summary>
    /// Both views therefore return the same object, and callers of the base interface see it as the
    /// general type.
    /// </summary>
    INode? IParameterControlRequest.Node => Node;
    IFingerprint? IParameterControlRequest.Fingerprint => Fingerprint;
}
