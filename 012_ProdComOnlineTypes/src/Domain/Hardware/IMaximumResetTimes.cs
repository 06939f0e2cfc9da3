/*
 * Read-only pair of unsigned reset time limits, one for a key off/on reset and one for a hard
 * reset.
 */
namespace ProdComOnline.Types.Domain.Hardware;

public interface IMaximumResetTimes : IEquatable<IMaximumResetTimes>
{
  uint MaximumKeyOffOnResetTime { get; }

  uint MaximumHardResetTime { get; }
}
