using Microsoft.Extensions.Logging;
using Torronix.ApciPlus.Logging.Production;
using Xunit;

namespace Tests.LoggingProduction;

public class ProductionSetupTests
{
    [Fact]
    public void FileLogKeepsTheLevelAndNamesTheThread()
    {
        string path = Path.Combine(Path.GetTempPath(), $"production-{Guid.NewGuid():N}.log");
        try
        {
            // At Warning level, Information must not reach the file.
            using (var logger = ProductionSetup.CreateLoggerConfiguration(new WriteToFileConfiguration { Path = path, LogLevel = LogLevel.Warning }))
            {
                logger.Information("not written");
                logger.Warning("written");
            }

            // The file is read only after the using block, once the logger has written and closed
            // it.
            string text = File.ReadAllText(path);
            Assert.DoesNotContain("not written", text);
            // The file shows the thread id padded inside brackets, then the level as WARN. The
            // logging thread is the test thread.
            Assert.Matches($@"\[\s*{Environment.CurrentManagedThreadId}\] \[WARN", text);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
