using Newtonsoft.Json.Linq;

using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Interfaces;

using System.Text.RegularExpressions;

namespace ElvaRo.Infrastructure.Services.Edge;

/// <summary>
/// Represents a GQL endpoint with routing url and query.
/// </summary>
internal partial class GqlEdgeService : IEdgeService
{
    /// <summary>
    /// Compiled RegEx for GQL query names and keys.
    /// </summary>
    [GeneratedRegex(@"(\w+)\s*\((.*)\)", RegexOptions.Compiled)]
    private static partial Regex GqlCompiledRegex();

    /// <summary>
    /// Compiled RegEx for JSON property names.
    /// </summary>
    /// <returns>JSON property names regex.</returns>
    [GeneratedRegex(@"(\w+):", RegexOptions.Compiled)]
    private static partial Regex JsonPropertyNameCompiledRegex();

    /// <summary>
    /// Compiled RegEx for numeric JSON properties.
    /// </summary>
    /// <returns>JSON property values regex.</returns>
    [GeneratedRegex(@":\s*([a-zA-Z0-9]+)", RegexOptions.Compiled)]
    private static partial Regex JsonPropertyValueCompiledRegex();

    /// <summary>
    /// GQL query regex.
    /// </summary>
    protected static readonly Regex GqlRegex = GqlCompiledRegex();

    /// <summary>
    /// JSON property regex.
    /// </summary>
    protected static readonly Regex JsonPropertyNameRegex = JsonPropertyNameCompiledRegex();

    /// <summary>
    /// JSON property value regex.
    /// </summary>
    protected static readonly Regex JsonPropertyValueRegex = JsonPropertyValueCompiledRegex();

    /// <inheritdoc />
    public virtual string ExecuteQuery(IPackageQuery packageQuery, FileMap fileMap)
    {
        // Plain GraphQL recordings are replayed unchanged once the query names agree.
        return fileMap.ResponseBody;
    }

    /// <inheritdoc />
    public virtual bool IsMatch(IPackageQuery packageQuery, FileMap fileMap)
    {
        // Both an incoming GraphQL input and a recorded request body are needed to compare names.
        if (packageQuery?.Input is not IGqlInputQuery gqlInputQuery
            || string.IsNullOrWhiteSpace(fileMap?.RequestBody))
        {
            return false;
        }

        var gqlQueryName = GetQueryName(fileMap.RequestBody);
        var comparerQueryName = GetQueryName(gqlInputQuery.Comparer);

        // A blank name on either side never matches, even if both are blank.
        if (string.IsNullOrWhiteSpace(gqlQueryName) || string.IsNullOrWhiteSpace(comparerQueryName))
        {
            return false;
        }

        // Query names compare without regard to case.
        return gqlQueryName.Equals(comparerQueryName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Extracts the query name from a query or from a structured GQL payload.
    /// </summary>
    /// <param name="query">Raw query string, built-in GQL request body, or any query object serialized as JSON/string.</param>
    /// <returns>Name of query.</returns>
    protected static string? GetQueryName(string? query)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return null;
        }

        // A JSON body with a "query" field is unwrapped first; otherwise the text is treated as
        // raw GraphQL.
        var gqlQuery = GetQueryNameFromGqlQuery(query);

        if (!string.IsNullOrWhiteSpace(gqlQuery))
        {
            return gqlQuery;
        }

        var queryName = GqlRegex.Matches(query)
            .Where(static m => m.Success && m.Groups.Count > 0)
            .Select(static m => new
            {
                match = m,
                queryName = m.Groups[1].Value
            })
            .Select(static c => c.queryName)
            .FirstOrDefault();

        if (!string.IsNullOrWhiteSpace(queryName))
        {
            return queryName;
        }

        // When no name can be found, the whole text is used as the name, so two identical
        // unparsable queries still match.
        return query;
    }

    private static string? GetQueryNameFromGqlQuery(string gqlQuery)
    {
        if (string.IsNullOrWhiteSpace(gqlQuery))
        {
            return null;
        }

        try
        {
            if (JObject.Parse(gqlQuery)["query"] is JValue queryValue)
            {
                // Line breaks and tabs become spaces because the regex's "." does not cross a
                // newline.
                return GetQueryName(queryValue.Value?.ToString()
                    .Replace("\n", " ")
                    .Replace("\r", " ")
                    .Replace("\t", " "));
            }
        }
        catch
        {
            // Text that is not a JSON object is expected here; parse failures fall through to raw
            // GraphQL handling.
            return null;
        }

        return null;
    }

    /// <summary>
    /// Extracts comparable query object from the GraphQL query string.
    /// </summary>
    /// <param name="query">GQL - comparer query.</param>
    /// <returns>Query <see cref="JObject"/>.</returns>
    protected static JObject? GetQueryObject(string query)
    {
        var queryObjectString = GqlRegex.Matches(query)
            .Where(static m => m.Success && m.Groups.Count >= 2)
            .Select(static m => m.Groups[2].Value)
            .FirstOrDefault();

        if (string.IsNullOrWhiteSpace(queryObjectString))
        {
            return null;
        }

        // Quotes bare property names so the GraphQL arguments become JSON, e.g. "faultList:"
        // becomes "\"faultList\":".
        queryObjectString = JsonPropertyNameRegex.Replace(queryObjectString, "\"$1\":");
        // Quotes simple alphanumeric values, so numbers in the query are compared as strings.
        queryObjectString = JsonPropertyValueRegex.Replace(queryObjectString, ":\"$1\"");

        // The argument list lacks braces, so they are added before parsing; text that is still not
        // JSON throws here.
        return JObject.Parse("{" + queryObjectString + "}");
    }
}
