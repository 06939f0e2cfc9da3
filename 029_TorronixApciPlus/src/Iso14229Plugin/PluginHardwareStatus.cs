/*
 * Hardware status for the plugin adapter, exposing only the constant Ok.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Iso14229Plugin;

public class PluginHardwareStatus : IHardwareStatus
{
    public const bool Ok = true;
}
