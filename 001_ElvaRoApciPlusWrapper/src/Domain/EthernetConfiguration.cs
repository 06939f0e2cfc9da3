/*
 * Two Ethernet configurations fixed at 2 and 3, so the default value 0 matches neither.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum EthernetConfiguration
    {
        A = 2,
        B = 3
    }
}
