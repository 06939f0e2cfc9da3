using System.Diagnostics.CodeAnalysis;
using ApciCommunicationSettings = Torronix.ApciPlus.Communication;
using ElvaRoJ1587Settings = ElvaRo.ApciPlus.Domain.Communication.ElvaRoJ1587Settings;

namespace Torronix.ApciPlus.Tea2;

/// <summary>
/// Extension methods for <see cref="SoftwareDownload"/> to work with Tea2-specific communication settings.
/// </summary>
public static class Tea2SoftwareDownloadExtensions
{
    /// <summary>
    /// Gets the SAE J1587 communication settings from the software download connection,
    /// converting from ApciPlus settings to Tea2 settings if necessary.
    /// </summary>
    /// <param name="self">The software download instance.</param>
    /// <returns>The Tea2-specific SAE J1587 communication settings, or default settings if none are available.</returns>
    public static ElvaRoJ1587Settings GetJ1587Settings(this SoftwareDownload self)
    {
        // Missing download, connection or settings all yield the default J1587 settings instead of
        // throwing.
        if (self?.Connection?.Settings?.CommunicationSettings == null)
        {
            return ElvaRoJ1587Settings.Default;
        }

        // Existing Tea2 settings are returned as the same instance; library SAE J1587 settings are
        // wrapped in a new object.
        return self.Connection.Settings.CommunicationSettings switch
        {
            // If already Tea2 settings, return directly
            ElvaRoJ1587Settings tea2Settings => tea2Settings,

            // If ApciPlus settings, convert to Tea2 settings
            ApciCommunicationSettings.SaeJ1587Settings apciPlusSettings => new ElvaRoJ1587Settings(apciPlusSettings),

            // Fallback to default if settings are neither type
            _ => ElvaRoJ1587Settings.Default
        };
    }
}
