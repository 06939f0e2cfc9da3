namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
///     Class contains information about progress for an async operation to upgrade the uwa firmware.
/// </summary>
internal class UpgradeUwaFirmwareProgress
{
    /// <summary>
    ///     Gets the firmware upgrade status.
    /// </summary>
    /// <value>The firmware upgrade status.</value>
    public FirmwareUpgradeStatus FirmwareUpgradeStatus { get; internal set; }

    /// <summary>
    ///     Gets the progress of the operation in percent (0-100).
    /// </summary>
    /// <value>The progress.</value>
    public byte Progress { get; internal set; }

    /// <summary>Gets a value indicating whether [download in progress].</summary>
    /// <value><c>true</c> if [download in progress]; otherwise, <c>false</c>.</value>
    public bool DownloadInProgress { get; internal set; }

    /// <summary>
    /// Holds one poll result. The setters are internal, so callers outside the assembly only read
    /// it. Progress is in percent, 0 to 100.
    /// </summary>
    public UpgradeUwaFirmwareProgress(FirmwareUpgradeStatus firmwareUpgradeStatus, byte progress,
        bool downloadInProgress)
    {
        FirmwareUpgradeStatus = firmwareUpgradeStatus;
        Progress = progress;
        DownloadInProgress = downloadInProgress;
    }
}
