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
}
