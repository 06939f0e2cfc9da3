/*
 * Four fault identifier types numbered 0 to 3, with Pid as the default.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum FaultType
    {
        Pid  = 0,
        Sid  = 1,
        Ppid = 2,
        Psid = 3,
    }
}
