/*
 * Flattens a request header object into a string dictionary keyed by wire header names. It then
 * merges in the key=value members parsed from its trace state, and the named header fields win any
 * key clash.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ValueObjects.ProdComAggregate;

internal static class ProdComAggregateExtensions
{
    [return: NotNull]
    public static IReadOnlyDictionary<string, string> ToDictionary(this IHeader self )
    {

        // A null header yields an empty dictionary rather than null, which keeps the NotNull
        // return contract.
        if (self is null) return new Dictionary<string, string>(0);

        var headers = new Dictionary<string, string>
        {
            {"userLanguage", self.UserLanguage},
            {"x-dordera-session-id", self.SessionId},
            {"x-dordera-application-api-key", self.ApplicationApiKey},
            {"x-dordera-application-id", self.ApplicationIdentifier},
            {"x-dordera-application-version", self.ApplicationVersion},
            {"x-dordera-suite-id", self.SuiteIdentifier},
            {"tracestate", self.TraceState}
        };

        // also include the contents of TraceState
        var tpStates = ToDictionary(self.TraceState);
        // Null means the trace state was null or whitespace, and zero entries means no member
        // parsed as a valid pair.
        if (tpStates is null || tpStates.Count <= 0 ) return headers;

        // Trace state keys that equal a header name, such as userLanguage, are dropped so the
        // explicit field is kept.
        var missingKeys = tpStates
            .Where(tp => !headers.ContainsKey(tp.Key));

        foreach (var pair in missingKeys)
            headers.Add(pair.Key, pair.Value);

        return headers;
    }

    [return: NotNullIfNotNull(nameof(traceState))]
    private static IReadOnlyDictionary<string, string>? ToDictionary(string? traceState)
    {
        if(string.IsNullOrWhiteSpace(traceState) )
            return null;

        var entries = new Dictionary<string, string>();
        var items = traceState.Split(',');

        foreach (var item in items)
        {
            // Splitting at most twice keeps later equals signs in the value, so a=b=c gives key a
            // and value b=c; a member with no equals sign is skipped.
            var keyValue = item.Split('=', 2);
            if (keyValue.Length != 2) continue;

            var key = keyValue[0].Trim();
            var value = keyValue[1].Trim();

            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value)) continue;
            // Only add if the key doesn't already exist to prevent duplicates
            if (!entries.Any(x => x.Key == key))
            {
                entries.Add(key, value);
            }
        }

        return entries;
    }
}
