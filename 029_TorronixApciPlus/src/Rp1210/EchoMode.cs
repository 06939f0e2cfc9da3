/*
 * Off is zero, so an unset value means echo off.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum EchoMode { Off, On }
}
