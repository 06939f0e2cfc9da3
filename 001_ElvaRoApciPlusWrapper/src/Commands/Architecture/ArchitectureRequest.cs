/*
 * Carries the settings for an architecture request. AutoBaude and ParallelExecution default to
 * true, Priority to zero, and Properties to DoNothing.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Architecture;

public class ArchitectureRequest : IRequest<IArchitectureResponse>
{
    public IAdapter Adapter { get; set; }

    public ITimingParameters TimingParameters { get; set; }

    public IReadOnlyList<uint> CanIds { get; set; }

    public ArchitectureRequestProperties Properties { get; set; }

    public bool AutoBaude { get; set; } = true;

    public int Priority { get; set; }

    public bool ParallelExecution { get; set; } = true;
}
