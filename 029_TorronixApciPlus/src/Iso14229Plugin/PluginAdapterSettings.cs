/*
 * Adapter settings for the plugin adapter. The parameterless form passes a bus speed of 0, and
 * Clone returns a new instance built by the base copy constructor.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Iso14229Plugin;

public class PluginAdapterSettings : AdapterSettingsBase
{
    public PluginAdapterSettings(PluginAdapterSettings other) : base(other)
    {
    }

    public PluginAdapterSettings(uint busSpeed) : base(busSpeed)
    {
    }

    public PluginAdapterSettings() : this(0)
    {
    }
    
    /// <summary>
    /// Deep copy.
    /// </summary>
    /// <returns>new instance</returns>
    public override IAdapterSettings Clone()
    {
        return new PluginAdapterSettings(this);
    }
    public override string Name => $"Plugin adapter settings";
}
