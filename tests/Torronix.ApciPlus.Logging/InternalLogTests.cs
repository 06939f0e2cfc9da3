/*
 * Checks that flushing the legacy internal log never leaves a waiter hanging. A flush with no
 * configuration counts as done, and swapping the configuration during a blocked flush waits for
 * that flush and then completes. HeldStream makes a flush block until the test releases it.
 */
using Torronix.ApciPlus.Logging;
using Xunit;

namespace Tests.Logging;

public class InternalLogTests
{
    [Fact]
    public void FlushWithoutConfiguration_IsReportedDone_SoDisposeDoesNotWaitForever()
    {
        var log = new LegacyInternalLog("test");

        log.Flush(FlushReason.Manual);

        Assert.True(log.WaitForBackgroundFlush(1000));
    }

    [Fact]
    public void NewConfigurationDuringARunningFlush_WaitsForTheFlush_WithoutHanging()
    {
        var log = new LegacyInternalLog("test");
        var stream = new HeldStream();
        log.Configuration = new ModuleLogStreamConfiguration(stream);
        // The flush is not awaited, and Flushing signals that it has reached the stream, so the
        // reconfiguration below really meets a running flush.
        _ = log.FlushAsync(FlushReason.Manual);
        Assert.True(stream.Flushing.Wait(5000));

        // The sleep gives the setter time to start waiting before the flush is released.
        var reconfigure = Task.Run(() => log.Configuration = null);
        Thread.Sleep(200);
        stream.Release.Set();

        Assert.True(reconfigure.Wait(5000));
    }

    /// <summary>A stream whose Flush waits until the test releases it.</summary>
    private class HeldStream : MemoryStream
    {
        public ManualResetEventSlim Flushing { get; } = new();
        public ManualResetEventSlim Release { get; } = new();

        public override void Flush()
        {
            Flushing.Set();
            Release.Wait();
        }
    }
}
