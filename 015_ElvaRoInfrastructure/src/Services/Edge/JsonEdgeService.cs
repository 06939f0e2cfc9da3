/*
 * Returns the recorded response body only when the package query's JSON comparers are found inside
 * the recorded request and response bodies, and returns an empty string otherwise. IsMatch checks
 * the input comparer against RequestBody and the output comparer against ResponseBody. A side with
 * no JSON query adds no condition. IsContained performs the subset test: each query object
 * property must exist in the content with a matching value, each query array item must match a
 * different content item in any order, and scalars must be deeply equal.
 */
using Newtonsoft.Json.Linq;

using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services.Edge;

/// <summary>
/// Represents an URL endpoint with JSON comparer.
/// </summary>
internal class JsonEdgeService : IEdgeService
{
    /// <inheritdoc />
    public string ExecuteQuery(IPackageQuery packageQuery, FileMap fileMap)
    {
        if (!IsMatch(packageQuery, fileMap))
        {
            return string.Empty;
        }

        return fileMap.ResponseBody;
    }

    /// <inheritdoc />
    public bool IsMatch(IPackageQuery packageQuery, FileMap fileMap)
    {
        if (packageQuery == null)
        {
            return false;
        }

        // An Input that is not an IJsonInputQuery becomes null, and then the request body is not
        // checked.
        var jsonInputQuery = packageQuery.Input as IJsonInputQuery;

        var hasInputMatch = jsonInputQuery != null
            && !string.IsNullOrWhiteSpace(fileMap.RequestBody)
            && IsContained(fileMap.RequestBody, jsonInputQuery.Comparer);

        // Returns early, so a failed input check skips the parsing of the response body.
        if (jsonInputQuery != null && !hasInputMatch)
        {
            return false;
        }

        var jsonOutputQuery = packageQuery.Output as IJsonOutputQuery;

        var hasOutputMatch = jsonOutputQuery != null
            && !string.IsNullOrWhiteSpace(fileMap.ResponseBody)
            && IsContained(fileMap.ResponseBody, jsonOutputQuery.Comparer);

        // When neither input nor output is a JSON query, this returns true.
        return (jsonInputQuery == null || hasInputMatch) && (jsonOutputQuery == null || hasOutputMatch);
    }

    private static bool IsContained(string json, object comparer)
    {
        // A string comparer is parsed as JSON text, and any other object is converted through
        // JToken.FromObject. Text that is not valid JSON makes JToken.Parse throw.
        var comparison = comparer as string;

        var query = comparison != null
            ? JToken.Parse(comparison)
            : JToken.FromObject(comparer);
        var content = JToken.Parse(json);

        return IsContained(query, content);
    }

    /// <summary>
    /// Checks if a JSON query is contained in the JSON content.
    /// </summary>
    /// <param name="query">Query content.</param>
    /// <param name="content">Response content.</param>
    /// <returns>Is comparer json valid in response.</returns>
    public static bool IsContained(JToken query, JToken content)
    {
        if (query == null && content == null)
        {
            return true;
        }

        // A JToken has no overloaded ==, so this check is true only for the same instance.
        if (query == content)
        {
            return true;
        }

        if (query == null || content == null)
        {
            return false;
        }

        // The token types must be equal, so Integer 1 does not match Float 1.0 and the string "1"
        // does not match the number 1.
        if (query.Type != content.Type)
        {
            return false;
        }

        switch (query.Type)
        {
            case JTokenType.Object:
                var queryObject = (JObject)query;
                var contentObject = (JObject)content;

                // Content properties that the query does not name are ignored. Property names are
                // looked up with JObject's default, case-sensitive comparison.
                foreach (var property in queryObject.Properties())
                {
                    if (!contentObject.TryGetValue(property.Name, out var otherValue)
                        || !IsContained(property.Value, otherValue))
                    {
                        return false;
                    }
                }

                return true;

            case JTokenType.Array:
                var queryArray = (JArray)query;
                var contentArray = (JArray)content;

                // A query array with more items than the content array can never be matched,
                // because each content item can be used only once.
                if (queryArray.Count > contentArray.Count)
                {
                    return false;
                }

                // The copy lets each content item be consumed once. For example, the query [1,1]
                // against the content [1,2]: the first 1 takes content 1, and the second 1 finds
                // only 2, so the result is false.
                var remainingContentItems = new List<JToken>(contentArray);

                foreach (var item in queryArray)
                {
                    var matched = false;

                    for (var index = 0; index < remainingContentItems.Count; index++)
                    {
                        if (IsContained(item, remainingContentItems[index]))
                        {
                            remainingContentItems.RemoveAt(index);
                            matched = true;
                            break;
                        }
                    }

                    if (!matched)
                    {
                        return false;
                    }
                }

                return true;

            default:
                // Scalar tokens, and any other type not handled above, are compared by value with
                // DeepEquals.
                return JToken.DeepEquals(query, content);
        }
    }
}
