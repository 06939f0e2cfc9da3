/*
 * Four wireless states, with values 0 to 3 set explicitly.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum WirelessState
    {
        No = 0,

        Yes = 1,

        NotConnected = 2,

        NotSupported = 3,
    }
}
