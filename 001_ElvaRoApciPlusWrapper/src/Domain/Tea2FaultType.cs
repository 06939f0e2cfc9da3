/*
 * TEA2 fault source kinds: PID, SID, PPID and PSID.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum Tea2FaultType
    {
        Pid = 0,
        Sid = 1,
        Ppid = 2,
        Psid = 3,
    }
}
