/*
 * Converts objects to and from JSON with Newtonsoft.Json, and to and from XML with XmlSerializer.
 * The static constructor builds the JSON settings once. They camel-case inferred property names,
 * write enums as strings and leave out null members, and the indented and compact variants differ
 * only in formatting. XML serializers are built per type on first use and reused from a concurrent
 * cache, so parallel callers can share them.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.Services;

internal class Serializer : ISerializer
{
    private static readonly IContractResolver contractResolver;
    private static readonly JsonSerializerSettings JsonSerializerSettingsIndented;
    private static readonly JsonSerializerSettings JsonSerializerSettingsNotIndented;

    private static readonly XmlWriterSettings XmlWriterSettings;
    private static readonly ConcurrentDictionary<Type, XmlSerializer> XmlSerializerCache;

    static Serializer()
    {
        // This must be assigned before the settings below are built, because
        // CreateJsonSerializerSettings reads this field; built earlier, the settings would carry a
        // null ContractResolver. OverrideSpecifiedNames = false keeps explicitly given names as
        // written, so only inferred names become camel case.
        contractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CamelCaseNamingStrategy
            {
                OverrideSpecifiedNames = false
            }
        };

        JsonSerializerSettingsIndented =
            CreateJsonSerializerSettings();

        JsonSerializerSettingsNotIndented =
            CreateJsonSerializerSettings(false);

        XmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
        XmlSerializerCache = new ConcurrentDictionary<Type, XmlSerializer>();
    }
    public string SerializeToJson(object obj, bool isIndented = true)
    {
        var settings =
            isIndented ? JsonSerializerSettingsIndented
            : JsonSerializerSettingsNotIndented;

        return JsonConvert.SerializeObject(obj, settings);
    }
    public T DeserializeFromJson<T>(string json)
    {
        // Formatting only shapes output, so the indented settings also serve reading, where they
        // apply the same naming, enum and null rules as writing.
        return JsonConvert.DeserializeObject<T>(
            json,
            JsonSerializerSettingsIndented);
    }
    public object DeserializeFromJson(Type type, string json)
    {
        return JsonConvert.DeserializeObject(
            json,
            type,
            JsonSerializerSettingsIndented);
    }
    public string SerializeToXml(object obj)
    {
        // A null object yields null, not an empty XML document.
        if (obj == null)
        {
            return null;
        }
        using StringWriter stream = new StringWriter();
        using XmlWriter writer = XmlWriter.Create(stream, XmlWriterSettings);
        // The serializer is keyed by the object's runtime type, so a derived instance gets its own
        // cached serializer.
        var xmlSerializer = GetXmlSerializer(obj.GetType());
        xmlSerializer.Serialize(writer, obj);

#pragma warning disable CA1849
        return stream.ToString();
#pragma warning restore CA1849
    }
    public T DeserializeFromXml<T>(string xml)
    {
        // For null or whitespace input the non-generic overload returns null, so T must then be a
        // reference or nullable type, because unboxing null into a value type throws.
        return (T) DeserializeFromXml(typeof(T), xml);
    }

    public object DeserializeFromXml(Type type, string xml)
    {
        // Null, empty and whitespace-only text all return null instead of reaching the serializer.
        if (string.IsNullOrWhiteSpace(xml))
        {
            return null;
        }
        using StringReader stream = new StringReader(xml);
        var xmlSerializer = GetXmlSerializer(type);
        return xmlSerializer.Deserialize(stream);
    }

    private static JsonSerializerSettings CreateJsonSerializerSettings(bool isIndented = true)
    {
        var settings = new JsonSerializerSettings
        {
            ContractResolver = contractResolver,
            Converters =
            [
                new StringEnumConverter()
            ],
            Formatting = isIndented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None,
            NullValueHandling = NullValueHandling.Ignore
        };

        return settings;
    }
    // Executing XmlSerializer's constructor is said to be expensive. So, caching?
    // https://docs.microsoft.com/en-us/dotnet/api/system.xml.serialization.xmlserializer#Anchor_10
    private static XmlSerializer GetXmlSerializer([DisallowNull] Type type)
    {
        ArgumentNullException.ThrowIfNull(type);
        if (XmlSerializerCache.TryGetValue(type, out var serializer))
        {
            return serializer;
        }

        XmlSerializer xmlSerializer = new XmlSerializer(type);
        // If two threads race on a new type, both build a serializer and only the first is stored;
        // each caller still returns the instance it built.
        XmlSerializerCache.TryAdd(type, xmlSerializer);

        return xmlSerializer;
    }
}
