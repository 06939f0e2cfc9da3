/*
 * Custom node request timeouts: the node detection time in milliseconds and a Pid 243 timeout.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INodeRequestCustomTimeouts
    {
        long NodeDetectionTimeMs { get; }

        long Pid243Timeout { get; }
    }
}
