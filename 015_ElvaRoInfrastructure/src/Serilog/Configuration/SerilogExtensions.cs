/*
 * Adds two Serilog configuration helpers that send events to a file sink which rolls over by size,
 * with its limits taken from the log options. The second helper wraps that sink in a sub-logger.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.Domain;
using Serilog.Configuration;
using Serilog.Events;

namespace Serilog.Configuration;

public static class SerilogExtensions
{
    public static LoggerConfiguration ProdComFile([DisallowNull] this LoggerSinkConfiguration self,
                                                        string outputTemplate,
                                                        string filePath,
                                                        LogEventLevel restrictedToMinimumLevel,
                                                        LogOptions logOptions)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        // The size limit, flush interval and retained file count come from the options. With
        // rolling on size, a full file is followed by a new numbered file, and files beyond the
        // retained count are deleted.
        return self.File(path: filePath,
                         restrictedToMinimumLevel: restrictedToMinimumLevel,
                         outputTemplate: outputTemplate,
                         fileSizeLimitBytes: logOptions.File.FileSize,
                         flushToDiskInterval: logOptions.File.FlushToDiskInterval,
                         rollOnFileSizeLimit: true,
                         retainedFileCountLimit: logOptions.File.RetainedFileCountLimit);
    }

    public static LoggerConfiguration ProdComWriteTo([DisallowNull] this LoggerConfiguration self, string outputTemplate,
                                                     string filePath, LogEventLevel restrictedToMinimumLevel, LogOptions logOptions)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        void Action(LoggerConfiguration lc) =>
            lc.WriteTo.ProdComFile(outputTemplate: outputTemplate, filePath: filePath,
                                           restrictedToMinimumLevel: restrictedToMinimumLevel, logOptions: logOptions);

        // The sub-logger receives only events that pass the parent's minimum level, and the file
        // sink's restrictedToMinimumLevel filters them again.
        return self.WriteTo.Logger(Action);
    }
}
