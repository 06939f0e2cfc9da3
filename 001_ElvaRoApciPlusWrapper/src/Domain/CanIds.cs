/*
 * Fixed CAN identifier constants, and each trailing comment gives the decimal value.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public static class CanIds
{
    public const uint Gateway = 0x18DA_0000; //416940032
    public const uint SingleNode = 0x1F40_0000; //524288000
}
