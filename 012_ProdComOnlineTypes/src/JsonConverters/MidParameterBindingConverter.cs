/*
 * Turns each numeric key of the JSON object into a byte and each value array into a list of
 * J1587MidParameterBinding, returning the whole map wrapped as read-only.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IReadOnlyList of IJ1587MidParameterBinding JSON converter
/// </summary>
/// <remarks>
/// Example of the IReadOnlyDictionary<byte, IReadOnlyList<J1587MidBinding>> serialized to a JSon dictionary:
/// "ParameterArgumentBindings": {
///     "6": [
///         {
///             "MetadataArgument": 10,
///             "ParameterArgument": 10
///         },
///         {
///             "MetadataArgument": 15,
///             "ParameterArgument": 15
///         }
///     ],
///     "50": [
///         {
///             "MetadataArgument": 1,
///             "ParameterArgument": 1
///         }
///     ]
/// }
/// </remarks>
public class MidParameterBindingConverter : JsonConverterBase<IReadOnlyDictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>>>
{
    protected override IReadOnlyDictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>> Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        var properties = jObject.Properties().ToArray().ToList();
        // Keys come from each property's Path and are kept only when byte.TryParse succeeds, so
        // "6" and "50" become 6 and 50, while "300" or "abc" are dropped.
        var mids = properties
            .Select(p => new { p, mid = byte.TryParse(p.Path, out byte mid) ? mid : (byte?)null })
            .Where(b => b.mid.HasValue)
            .Select(b => new { Mid = b.mid.Value, JObject = b.p.Value })
            .ToList();

        // Capacity counts every property, including those dropped above.
        var result = new Dictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>>(properties.Count);

        foreach (var mid in mids)
        {
            var list = mid.JObject.ToObject<J1587MidParameterBinding[]>().ToList();
            // Add throws on a repeated byte, e.g. keys "6" and "06" both parse to 6.
            result.Add(mid.Mid, list);
        }

        // Wrapping stops callers from changing the dictionary through the returned interface.
        return new ReadOnlyDictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>>(result);
    }
}
