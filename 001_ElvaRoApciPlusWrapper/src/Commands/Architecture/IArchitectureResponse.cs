/*
 * Progress response adding protocols and architecture results, both of which may be null.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Architecture;

public interface IArchitectureResponse : IProgressResponse
{
    IReadOnlyList<IProtocol>? Protocols { get; }
    IArchitectureResults? ArchitectureResults { get; }
}
