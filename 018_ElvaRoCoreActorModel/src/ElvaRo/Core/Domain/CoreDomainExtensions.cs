/*
 * Converts the core logging options into the wrapper's logging option types, mapping each severity
 * value onto the wrapper's levels.
 */
using ElvaRo.ApciPlusWrapper.Options;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.Domain;

internal static class CoreDomainExtensions
{
    [return: NotNullIfNotNull(nameof(self))]
    public static Action<ElvaRo.ApciPlusWrapper.Options.LogOptions> ConvertLogOptions(this LogOptions self) =>
        self is null ? null : apciLogOptions =>
        {
            apciLogOptions.Severity = self.Severity.ConvertLogSeverity();
            apciLogOptions.File.Age = self.File.Age;
            apciLogOptions.File.FileSize = self.File.FileSize;
            apciLogOptions.File.IsEnabled = self.File.IsEnabled;
            apciLogOptions.File.Directory = self.File.Directory;
            apciLogOptions.File.RetainedFileCountLimit = self.File.RetainedFileCountLimit;
            apciLogOptions.File.FlushToDiskInterval = self.File.FlushToDiskInterval;

            apciLogOptions.Console.IsEnabled = self.Console.IsEnabled;
        };

    /// <summary>
    /// Fatal collapses into Error, and any value not listed, such as an undefined integer cast to
    /// the enum, falls back to Debug.
    /// </summary>
    internal static ElvaRo.ApciPlusWrapper.Options.LogSeverity ConvertLogSeverity(this LogSeverity self) =>
        self switch
        {
            LogSeverity.Debug => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Debug,
            LogSeverity.Error => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Error,
            LogSeverity.Fatal => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Error,
            LogSeverity.Information => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Info,
            LogSeverity.Warning => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Warn,
            _ => ElvaRo.ApciPlusWrapper.Options.LogSeverity.Debug,
        };
}
