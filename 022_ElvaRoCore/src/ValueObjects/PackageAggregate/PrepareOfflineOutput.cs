/*
 * Progress snapshot of an offline preparation run. It holds the run id and chassis, current step
 * number and name, total step count, current and overall progress values, display texts,
 * PackageState and any error.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class PrepareOfflineOutput : IPrepareOfflineOutput
{
    public string Id { get; set; }
    public IChassisIdentifier ChassisIdentifier { get; set; }
    public int CurrentStepNumber { get; set; }
    public int TotalStepsNumber { get; set; }
    public string CurrentStepName { get; set; }
    public int CurrentProgress { get; set; }
    public int OverallProgress { get; set; }
    public IReadOnlyList<string> DisplayTexts { get; set; }
    public PackageState State { get; set; }
    public ExceptionBase Error { get; set; }
}
