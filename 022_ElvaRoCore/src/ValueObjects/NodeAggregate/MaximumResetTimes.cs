/*
 * Value object holding two maximum reset times, key off/on and hard, as unsigned integers.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class MaximumResetTimes : ValueObjectBase<MaximumResetTimes, IMaximumResetTimes>, IMaximumResetTimes
{
    public uint MaximumKeyOffOnResetTime { get; set; }
    public uint MaximumHardResetTime { get; set; }
}
