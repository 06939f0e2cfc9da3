using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault;

/// <summary>
/// Typed fault list that still satisfies the untyped IFaultResponse contract.
/// </summary>
public interface IFaultResponse<out TFault> : IFaultResponse
where TFault : IFault
{
    new IReadOnlyList<TFault> Faults { get; }

    /// <summary>
    /// The cast relies on IReadOnlyList covariance, since TFault implements IFault.
    /// </summary>
    IReadOnlyList<IFault> IFaultResponse.Faults => (IReadOnlyList<IFault>)Faults;
}
