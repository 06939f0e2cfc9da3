/*
 * Progress response that carries the list of faults read.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault;

public interface IFaultResponse : IProgressResponse
{
    IReadOnlyList<IFault> Faults { get; }
}
