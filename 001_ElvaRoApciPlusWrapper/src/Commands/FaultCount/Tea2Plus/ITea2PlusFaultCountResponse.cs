/*
 * Progress response for a Tea2Plus fault count, carrying a fault list.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultCount.Tea2Plus;

public interface ITea2PlusFaultCountResponse : IProgressResponse
{
    IReadOnlyList<IFault> Faults { get; }
}
