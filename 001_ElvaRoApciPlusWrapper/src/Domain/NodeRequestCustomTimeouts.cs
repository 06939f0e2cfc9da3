/*
 * Settable implementation of the node request timeouts, with both values held as long.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeRequestCustomTimeouts : INodeRequestCustomTimeouts
{
    public long NodeDetectionTimeMs { get; set; }

    public long Pid243Timeout { get; set; }
}
