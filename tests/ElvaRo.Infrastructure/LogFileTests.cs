/*
 * Checks the Serilog logging that AddProdComLog registers. One test writes through the file sink
 * into a temporary folder and reads the file back. The other turns the file sink off and captures
 * console output. Both resolve the logger keyed "prodCom" and write through LogService.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Infrastructure.Services.Logging;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Xunit;

namespace Tests.Infrastructure;

public class LogFileTests
{
    [Fact]
    public void AddProdComLog_WritesTheApplicationLogFile_AtTheChosenSeverity()
    {
        var directory = Directory.CreateTempSubdirectory("prodcom-log-");
        try
        {
            // Info severity filters Debug out, so of the two calls below only the warning reaches
            // the file.
            var options = new LogOptions { Severity = LogSeverity.Info };
            options.File.Directory = directory;
            options.Console.IsEnabled = false;

            using var provider = new ServiceCollection().AddProdComLog(options).BuildServiceProvider();
            var logger = provider.GetRequiredKeyedService<ILogger>("prodCom");
            var log = new LogService(logger);

            log.Debug("below the severity");
            log.Warn("disk almost full");
            ((IDisposable)logger).Dispose();

            // The logger is disposed just above, so the file sink flushes and closes before the
            // file is read; exactly one file starting with ProdComInfo_ must exist.
            var file = Assert.Single(directory.GetFiles("ProdComInfo_*.log"));
            var lines = File.ReadAllLines(file.FullName);
            var line = Assert.Single(lines);
            Assert.Contains("[WARN", line);
            // The source context is the caller's file, member and line.
            Assert.Contains($"\t{nameof(LogFileTests)}.{nameof(AddProdComLog_WritesTheApplicationLogFile_AtTheChosenSeverity)}:", line);
            Assert.EndsWith("\tdisk almost full", line);
        }
        finally
        {
            directory.Delete(recursive: true);
        }
    }

    [Fact]
    public void AddProdComLog_WithConsoleOnly_WritesTheApplicationLogToTheConsole()
    {
        var options = new LogOptions();
        options.File.IsEnabled = false;
        var console = new StringWriter();
        var before = Console.Out;
        // Console.Out is swapped for a StringWriter and restored in finally, so a failing
        // assertion cannot leave later tests writing into it.
        Console.SetOut(console);
        try
        {
            using var provider = new ServiceCollection().AddProdComLog(options).BuildServiceProvider();
            new LogService(provider.GetRequiredKeyedService<ILogger>("prodCom")).Info("console only");
            // A second logger, keyed "header", must also be registered.
            Assert.NotNull(provider.GetRequiredKeyedService<ILogger>("header"));
        }
        finally
        {
            Console.SetOut(before);
        }

        Assert.Contains("\tconsole only", console.ToString());
    }
}
