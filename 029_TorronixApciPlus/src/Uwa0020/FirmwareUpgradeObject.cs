using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Upgrade uwa firmware result
/// </summary>
public class FirmwareUpgradeObject : IDisposable
{
    private readonly short retVal;
    private readonly Uwa uwa;
    /// <summary>
    /// These fields are volatile because Elapsed runs on a thread-pool thread while the getters run
    /// on the caller's thread.
    /// </summary>
    private volatile FirmwareUpgradeStatus firmwareUpgradeStatus;
    private volatile byte progress;
    private Timer statusTimer = new Timer();

    internal FirmwareUpgradeObject(short retVal, Uwa uwa)
    {
        this.retVal = retVal;
        this.uwa = uwa;

        // From here the device is polled every 200 ms until it reports that the download has
        // ended.
        statusTimer.Enabled = true;
        statusTimer.Interval = 200;
        statusTimer.Elapsed += statusTimer_Elapsed;

        DownloadInProgress = true;
    }


    private void statusTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        DownloadInProgress = true;
        // The same status call takes 0 here for polling and 2 in CancelUpgradeFirmware.
        var progress = uwa.GetUpgradeFirmwareStatus(0, retVal);
        this.progress = progress.Progress;
        firmwareUpgradeStatus = progress.FirmwareUpgradeStatus;
        // The last status and progress stay readable after the timer stops.
        if (!progress.DownloadInProgress)
        {
            statusTimer.Stop();
            DownloadInProgress = false;
        }
    }


    /// <summary>
    /// Gets a value indicating whether this instance is download in progress.
    /// </summary>
    /// <value><c>true</c> if this instance is download in progress; otherwise, <c>false</c>.</value>
    public bool DownloadInProgress { get; private set; }


    /// <summary>
    /// Gets the firmware upgrade status.
    /// </summary>
    /// <returns></returns>
    public FirmwareUpgradeStatus GetFirmwareUpgradeStatus()
    {
        return firmwareUpgradeStatus;
    }


    /// <summary>
    /// Gets the firmware upgrade progress.
    /// </summary>
    /// <returns></returns>
    public byte GetProgress()
    {
        return progress;
    }

    /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
    public void Dispose()
    {
        statusTimer.Stop();
        statusTimer.Dispose();
        // This releases the admin session that retVal identifies.
        uwa.Admin.AdminClose(retVal);
    }

    /// <summary>
    /// Cancel a firmware upgrade operation.
    /// </summary>
    public void CancelUpgradeFirmware()
    {
        // Ticks are stopped before the cancel request so later polls do not overwrite the status
        // it returns.
        statusTimer.Enabled = false;
        UpgradeUwaFirmwareProgress operationProgress =
            uwa.GetUpgradeFirmwareStatus(2, retVal);
        statusTimer.Stop();
        DownloadInProgress = false;
        progress = operationProgress.Progress;
        firmwareUpgradeStatus = operationProgress.FirmwareUpgradeStatus;
    }
}
