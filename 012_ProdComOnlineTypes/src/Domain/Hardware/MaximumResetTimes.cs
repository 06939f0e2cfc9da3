/*
 * Settable reset time limits implementing IMaximumResetTimes; both are uint, so they default to
 * zero and cannot be negative.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Hardware;

public class MaximumResetTimes : ValueObjectBase<MaximumResetTimes, IMaximumResetTimes>, IMaximumResetTimes
{
  public uint MaximumKeyOffOnResetTime { get; set; }

  public uint MaximumHardResetTime { get; set; }
}
