/*
 * Progress report for an offline preparation run, giving the current step against the total, the
 * step name, step and overall progress, display texts, package state and any error.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IPrepareOfflineOutput
{
    public string Id { get; }
    public IChassisIdentifier ChassisIdentifier { get; }
    public int CurrentStepNumber { get; }
    public int TotalStepsNumber { get; }
    public string CurrentStepName { get; }
    public int CurrentProgress { get; }
    public int OverallProgress { get; }
    public IReadOnlyList<string> DisplayTexts { get; }
    PackageState State { get; }
    public ExceptionBase Error { get; }
}
