/*
 * Answers diagmetadata GraphQL fault-list queries from a recorded response and keeps only the
 * faults the query asks for. IsMatch accepts a query when the base name comparison succeeds or
 * when the comparer names one of the two fault-list queries. ExecuteQuery reads faultList from the
 * comparer's arguments and builds a key for each query fault from queryProperties. It builds a key
 * for each recorded entry from resultProperties, keeps the recorded entries whose key a query
 * fault produced, and returns them under the comparer's query name.
 */
using System.Text;

using Newtonsoft.Json.Linq;

using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;

namespace ElvaRo.Infrastructure.Services.Edge;

/// <summary>
/// Filters diagmetadata GraphQL list responses based on the configured query interval.
/// </summary>
[EdgeService("diagmetadata/v2/graphql")]
internal class DiagmetadataEdgeService : GqlEdgeService
{
    /// <summary>
    /// These names are accepted even when the recorded request's name differs. They are compared
    /// case-insensitively.
    /// </summary>
    private static readonly IReadOnlyList<string> validQueryNames =
    [
        "listFaultMetadata",
        "listAllFaultMetadata"
    ];

    /// <summary>
    /// Paths read from each query fault. A key contains only the values that are present, in list
    /// order, so a query fault and a result entry match only when their present values appear in
    /// the same order. For example, a j1939 input with number 100, failureModeIdentifier 2 and
    /// sourceAddress 0 gives "100_2_0_". A result entry with identifier 100, failureModeIdentifier
    /// 2 and sourceAddress 0, and no other listed path present, gives the same key.
    /// </summary>
    private static readonly IReadOnlyList<string> queryProperties =
    [
        "iso14229FaultInput.failureComponentIdentifierDisplayValue",
        "iso14229FaultInput.failureTypeByte",
        "iso14229FaultInput.diagnosticObjectIdentifier",
        "iso14229FaultInput.nodeName.nodeFamily",
        "iso14229FaultInput.nodeName.nodeType",
        "j1587FaultInput.type",
        "j1587FaultInput.number",
        "j1587FaultInput.failureModeIdentifier",
        "j1587FaultInput.mid",
        "j1939FaultInput.number",
        "j1939FaultInput.failureModeIdentifier",
        "j1939FaultInput.sourceAddress"
    ];

    /// <summary>
    /// Paths read from each recorded result entry. Their order must produce the same value sequence
    /// as queryProperties.
    /// </summary>
    private static readonly IReadOnlyList<string> resultProperties =
    [
        "faultIdentifier.failureComponentDisplayValue",
        "faultIdentifier.failureTypeByte",
        "faultIdentifier.diagnosticObjectIdentifier",
        "nodeIdentification.nodeName.family",
        "nodeIdentification.nodeName.type",
        "faultIdentifier.type",
        "faultIdentifier.identifier",
        "faultIdentifier.failureModeIdentifier",
        "nodeIdentification.mid",
        "nodeIdentification.sourceAddress"
    ];

    /// <summary>
    /// A token of one of these types is skipped, just as if the path were absent.
    /// </summary>
    private static readonly IReadOnlyList<JTokenType> invalidJtokenTypes =
    [
        JTokenType.Null,
        JTokenType.Undefined,
        JTokenType.None
    ];

    /// <inheritdoc />
    public override string ExecuteQuery(IPackageQuery packageQuery, FileMap fileMap)
    {
        if (!IsMatch(packageQuery, fileMap))
        {
            return string.Empty;
        }

        // The cast holds because both branches of IsMatch return true only when Input is an
        // IGqlInputQuery.
        var input = (IGqlInputQuery)packageQuery.Input!;
        var queryName = GetQueryName(input.Comparer);
        var queryObject = GetQueryObject(input.Comparer);
        var queryFaultList = queryObject["faultList"] as JArray;
        var queryKeys = CreateSearchKeys(queryFaultList);

        var responseQuery = JObject.Parse(fileMap.ResponseBody);
        // Entries are always read from listAllFaultMetadata in the recorded response, but they are
        // written out under the comparer's query name.
        var responseFaultList = responseQuery["data"]["listAllFaultMetadata"] as JArray;

        responseFaultList = FilterJArray(responseFaultList, queryKeys);

        dynamic responseJson = new JObject();
        responseJson["data"] = new JObject();
        responseJson["data"][queryName] = responseFaultList;

        return Newtonsoft.Json.JsonConvert.SerializeObject((object)responseJson);
    }

    /// <inheritdoc />
    public override bool IsMatch(IPackageQuery packageQuery, FileMap fileMap)
    {
        // The base check compares the query name of the recorded request with the query name of
        // the comparer.
        if (base.IsMatch(packageQuery, fileMap))
        {
            return true;
        }

        if (packageQuery?.Input is not IGqlInputQuery gqlInputQuery)
        {
            return false;
        }

        var gqlQueryName = GetQueryName(gqlInputQuery.Comparer);

        var isValid = validQueryNames.Contains(
            gqlQueryName,
            StringComparer.OrdinalIgnoreCase);

        return isValid;
    }

    /// <summary>
    /// Only the keys are used later. When query faults share a key, the first token is kept and the
    /// others are dropped.
    /// </summary>
    private static IReadOnlyDictionary<string, JToken> CreateSearchKeys(JArray jArray)
    {
        var keys = new Dictionary<string, JToken>(jArray.Count);

        foreach (var token in jArray)
        {
            var key = CreateKey(
                token,
                queryProperties);

            if (!keys.ContainsKey(key))
            {
                keys.Add(key, token);
            }
        }

        return keys;
    }

    /// <summary>
    /// Keeps the recorded order, and keeps only the first entry for each matching key. For example,
    /// two entries that both give "100_2_0_" produce one output entry.
    /// </summary>
    private static JArray FilterJArray(JArray jArray, IReadOnlyDictionary<string, JToken> queryKeys)
    {
        var filteredArray = new JArray();
        var usedKeys = new List<string>();

        foreach (var token in jArray)
        {
            var key = CreateKey(
                token,
                resultProperties);

            if (queryKeys.ContainsKey(key) && !usedKeys.Contains(key))
            {
                usedKeys.Add(key);
                filteredArray.Add(token);
            }
        }

        return filteredArray;
    }

    private static string CreateKey(JToken token, IReadOnlyList<string> propertyPathList)
    {
        // A null token gives an empty key. An entry with none of the paths present also gives "",
        // so it pairs with a query fault that has none present.
        if (token == null)
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();

        foreach (var propertyPath in propertyPathList)
        {
            var propertyValue = token.SelectToken(propertyPath);

            if (propertyValue == null
                || invalidJtokenTypes.Contains(propertyValue.Type))
            {
                continue;
            }

            // Only scalar values are appended, so an object or array found at a path adds nothing
            // to the key.
            if (propertyValue is JValue value)
            {
                stringBuilder.Append($"{value}_");
            }
        }

        return stringBuilder.ToString();
    }
}
