/*
 * Handler signature with no parameters, for hardware that stops responding.
 */
namespace Torronix.ApciPlus.Communication
{
    public delegate void HardwareNotRespondingDelegate();
}
