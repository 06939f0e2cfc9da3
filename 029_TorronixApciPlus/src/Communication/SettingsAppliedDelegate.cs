/*
 * Handler signature that receives the connection whose settings were applied.
 */
namespace Torronix.ApciPlus.Communication
{
    public delegate void SettingsAppliedDelegate(IConnection connection);
}
