/*
 * Read-only timeout pair for node requests: a node detection time in milliseconds and a Pid243
 * timeout.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface INodeRequestCustomTimeouts
{
    public long NodeDetectionTimeMs { get;  }

    public long Pid243Timeout { get; }
}
