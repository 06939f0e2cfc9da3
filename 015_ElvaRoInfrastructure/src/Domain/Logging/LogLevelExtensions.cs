/*
 * Maps each LogLevel to its lowercase name, computed once into a static dictionary, so
 * ToFastString is a lookup instead of an enum-to-string conversion per call.
 */
namespace ElvaRo.Infrastructure.Domain.Logging;

internal static class LogLevelExtensions
{
    private static readonly IReadOnlyDictionary<LogLevel, string> logLevelTextCache = CreateLogLevelExtensions();

    private static IReadOnlyDictionary<LogLevel, string> CreateLogLevelExtensions()
    {
        var dictionary = new Dictionary<LogLevel, string>();
        foreach (var item in Enum.GetValues<LogLevel>())
        {
            dictionary.Add(item, item.ToString().ToLowerInvariant());
        }

        return dictionary;
    }

    public static string ToFastString(this LogLevel logLevel)
    {
        // A value outside the defined enum members throws KeyNotFoundException.
        return logLevelTextCache[logLevel];
    }
}
