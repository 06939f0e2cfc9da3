/*
 * Byte test mode values, where Activate is 0 and Deactivate is 1.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix;

public enum Ec80DynamometerTestMode : byte
{
    Activate = 0,

    Deactivate = 1
}
