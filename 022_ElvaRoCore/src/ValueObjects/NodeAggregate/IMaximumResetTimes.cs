/*
 * Upper bounds for a node's key-off-on reset time and hard reset time.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IMaximumResetTimes : IEquatable<IMaximumResetTimes>
{
    public uint MaximumKeyOffOnResetTime { get; }
    public uint MaximumHardResetTime { get; }
}
