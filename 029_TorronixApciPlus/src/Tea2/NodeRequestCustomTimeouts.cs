/*
 * Holds two settable long timeout values, with no validation and a default of zero.
 */
namespace Torronix.ApciPlus.Tea2
{
    public class NodeRequestCustomTimeouts
    {
        public long NodeDetectionTimeMs { get; set; }
        public long Pid243Timeout { get; set; }
    }
}
