/*
 * Supplies System.Text.Json with metadata for three caption types: Apci_PidSubCaption,
 * Apci_PpidCaption and Apci_PpidSubCaption. For each type, a Create_ method either uses the
 * metadata from a converter registered on the options at run time or builds object metadata. That
 * object metadata is made from a parameterless constructor, a lazily run property initializer and
 * a direct write routine. The property initializers give typed getters and setters, which are used
 * for reading JSON and for writing whenever the direct routine is not used. The direct routines
 * write fixed property names in a fixed order. The public accessors cache the resolved metadata on
 * the context the first time they are read.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

internal partial class Tea2DatabaseCaptionJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Builds Apci_PidSubCaption metadata for the given options; the two Create_ methods below
    /// follow the same steps for their own types.
    /// </summary>
    private JsonTypeInfo<Apci_PidSubCaption> Create_Apci_PidSubCaption(JsonSerializerOptions options)
    {
        // A converter for Apci_PidSubCaption supplied on the options at run time wins. When one
        // exists, its metadata comes back in jsonTypeInfo and the object description below is
        // skipped, so neither the property list nor the write routine is consulted.
        if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_PidSubCaption>(options, out JsonTypeInfo<Apci_PidSubCaption> jsonTypeInfo))
        {
            // No parameterized constructor creator is given, so reading JSON creates an instance
            // through the parameterless constructor and then fills it through the property
            // setters. The property list is built only when the initializer is invoked, not here.
            JsonObjectInfoValues<Apci_PidSubCaption> objectInfo = new JsonObjectInfoValues<Apci_PidSubCaption>
            {
                ObjectCreator = () => new Apci_PidSubCaption(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_PidSubCaptionPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(Apci_PidSubCaption).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, Array.Empty<Type>(), null),
                SerializeHandler = Apci_PidSubCaptionSerializeHandler
            };

            // Combines the object description with the options into the type's metadata; the
            // property initializer runs later, when the library first needs the properties.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // Null sets no number handling for this type, so the setting on the options applies.
            jsonTypeInfo.NumberHandling = null;
        }

        // Set on both paths, including the runtime-converter path, so the metadata records this
        // context as the resolver that produced it.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Returns one JsonPropertyInfo per public string property of Apci_PidSubCaption. The array
    /// length of 4 must match the number of slots filled at the end, or a null entry would be left
    /// in the list.
    /// </summary>
    private static JsonPropertyInfo[] Apci_PidSubCaptionPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] obj = new JsonPropertyInfo[4];
        // Each entry pairs a property name with getter and setter lambdas that cast the boxed
        // instance. JsonPropertyName is null, so the JSON name comes from PropertyName after any
        // naming policy on the options. The ! in the setter has no run-time effect, so a JSON null
        // is stored as null. AttributeProviderFactory looks the property up by name and type only
        // when attributes are asked for.
        var objInfo0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PidSubCaption)obj).PidNumber,
            Setter = (obj, value) => ((Apci_PidSubCaption)obj).PidNumber = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PidNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PidSubCaption).GetProperty("PidNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo1 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PidSubCaption)obj).Language,
            Setter = (obj, value) => ((Apci_PidSubCaption)obj).Language = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Language",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PidSubCaption).GetProperty("Language", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PidSubCaption)obj).BitNumber,
            Setter = (obj, value) => ((Apci_PidSubCaption)obj).BitNumber = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "BitNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PidSubCaption).GetProperty("BitNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo3 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PidSubCaption)obj).PidSubCaption,
            Setter = (obj, value) => ((Apci_PidSubCaption)obj).PidSubCaption = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PidSubCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PidSubCaption).GetProperty("PidSubCaption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        // The slot order fixes the property order in the metadata: PidNumber, Language, BitNumber,
        // PidSubCaption.
        obj[0] = JsonMetadataServices.CreatePropertyInfo(options, objInfo0);
        obj[1] = JsonMetadataServices.CreatePropertyInfo(options, objInfo1);
        obj[2] = JsonMetadataServices.CreatePropertyInfo(options, objInfo2);
        obj[3] = JsonMetadataServices.CreatePropertyInfo(options, objInfo3);
        return obj;
    }

    /// <summary>
    /// Writes an Apci_PidSubCaption directly, without walking the property metadata. Names come
    /// from the PropName_ values, and no naming policy or ignore condition is applied in this
    /// routine.
    /// </summary>
    private void Apci_PidSubCaptionSerializeHandler(Utf8JsonWriter writer, Apci_PidSubCaption? value)
    {
        // A null instance is written as the JSON literal null, not as an empty object.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // A null string property is still written, as a JSON null, rather than skipped. For
        // example, PidNumber "12" with a null Language gives
        // {"PidNumber":"12","Language":null,...}.
        writer.WriteString(PropName_PidNumber, value.PidNumber);
        writer.WriteString(PropName_Language, value.Language);
        writer.WriteString(PropName_BitNumber, value.BitNumber);
        writer.WriteString(PropName_PidSubCaption, value.PidSubCaption);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Asks Options for the Apci_PpidCaption metadata on first access and keeps it in
    /// _Apci_PpidCaption, so later reads skip the lookup. The cast holds because metadata for a
    /// type T is a JsonTypeInfo&lt;T&gt;.
    /// </summary>
    public JsonTypeInfo<Apci_PpidCaption> Apci_PpidCaption => _Apci_PpidCaption ??= (JsonTypeInfo<Apci_PpidCaption>)Options.GetTypeInfo(typeof(Apci_PpidCaption));

    /// <summary>
    /// Same steps as Create_Apci_PidSubCaption: a runtime converter takes precedence, otherwise an
    /// object description is built with the parameterless constructor and
    /// Apci_PpidCaptionSerializeHandler.
    /// </summary>
    private JsonTypeInfo<Apci_PpidCaption> Create_Apci_PpidCaption(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_PpidCaption>(options, out JsonTypeInfo<Apci_PpidCaption> jsonTypeInfo))
        {
            JsonObjectInfoValues<Apci_PpidCaption> objectInfo = new JsonObjectInfoValues<Apci_PpidCaption>
            {
                ObjectCreator = () => new Apci_PpidCaption(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_PpidCaptionPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(Apci_PpidCaption).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, Array.Empty<Type>(), null),
                SerializeHandler = Apci_PpidCaptionSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // As above, number handling for PpidNumber and Language comes from the options, not
            // from this type.
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Apci_PpidCaption mixes types: a short number, a byte language and a string caption, so each
    /// entry carries its own generic argument.
    /// </summary>
    private static JsonPropertyInfo[] Apci_PpidCaptionPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] obj = new JsonPropertyInfo[3];
        // PpidNumber is a short, so reading needs a JSON integer in -32768..32767. A value outside
        // that range or with a fraction fails. A quoted number such as "5" is accepted only if the
        // options allow reading numbers from strings.
        var objInfo0 = new JsonPropertyInfoValues<short>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidCaption)obj).PpidNumber,
            Setter = (obj, value) => ((Apci_PpidCaption)obj).PpidNumber = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PpidNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidCaption).GetProperty("PpidNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(short), Array.Empty<Type>(), null),
        };
        // Language is a byte here, so only JSON integers 0..255 are read; 256 fails. In the two
        // sub caption types, Language is a string instead.
        var objInfo1 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidCaption)obj).Language,
            Setter = (obj, value) => ((Apci_PpidCaption)obj).Language = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Language",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidCaption).GetProperty("Language", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(byte), Array.Empty<Type>(), null),
        };
        // The caption is the only string property of this type; a JSON null is assigned as null.
        var objInfo2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidCaption)obj).PpidCaption,
            Setter = (obj, value) => ((Apci_PpidCaption)obj).PpidCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PpidCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidCaption).GetProperty("PpidCaption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        // Metadata order is PpidNumber, Language, PpidCaption, the same order the write routine
        // uses.
        obj[0] = JsonMetadataServices.CreatePropertyInfo(options, objInfo0);
        obj[1] = JsonMetadataServices.CreatePropertyInfo(options, objInfo1);
        obj[2] = JsonMetadataServices.CreatePropertyInfo(options, objInfo2);
        return obj;
    }

    /// <summary>
    /// Writes both numeric properties as JSON numbers, not strings. PpidNumber 7, Language 2 and
    /// caption "Main" produce {"PpidNumber":7,"Language":2,"PpidCaption":"Main"}.
    /// </summary>
    private void Apci_PpidCaptionSerializeHandler(Utf8JsonWriter writer, Apci_PpidCaption? value)
    {
        if (value == null)
        {
            // A null instance becomes the JSON literal null and nothing else is written.
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        writer.WriteNumber(PropName_PpidNumber, value.PpidNumber);
        // This uses the same Language name as the sub caption types, but here the value is a
        // number, so readers of mixed output must not assume one JSON type per name.
        writer.WriteNumber(PropName_Language, value.Language);
        // A null caption is written as a JSON null value, so the property is always present.
        writer.WriteString(PropName_PpidCaption, value.PpidCaption);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Same caching as the Apci_PpidCaption accessor: the first read resolves the metadata through
    /// Options and stores it in _Apci_PpidSubCaption.
    /// </summary>
    public JsonTypeInfo<Apci_PpidSubCaption> Apci_PpidSubCaption => _Apci_PpidSubCaption ??= (JsonTypeInfo<Apci_PpidSubCaption>)Options.GetTypeInfo(typeof(Apci_PpidSubCaption));

    /// <summary>
    /// Same runtime-converter check and object description as the other two types; direct writes go
    /// through Apci_PpidSubCaptionSerializeHandler.
    /// </summary>
    private JsonTypeInfo<Apci_PpidSubCaption> Create_Apci_PpidSubCaption(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_PpidSubCaption>(options, out JsonTypeInfo<Apci_PpidSubCaption> jsonTypeInfo))
        {
            JsonObjectInfoValues<Apci_PpidSubCaption> objectInfo = new JsonObjectInfoValues<Apci_PpidSubCaption>
            {
                ObjectCreator = () => new Apci_PpidSubCaption(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_PpidSubCaptionPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(Apci_PpidSubCaption).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, Array.Empty<Type>(), null),
                SerializeHandler = Apci_PpidSubCaptionSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Matches Apci_PidSubCaptionPropInit, with PpidNumber in place of PidNumber: four string
    /// properties, each set with !, so JSON nulls are stored as null. PpidNumber is a string here
    /// but a short in Apci_PpidCaption, so the same JSON name holds a quoted value in one type and
    /// a bare number in the other.
    /// </summary>
    private static JsonPropertyInfo[] Apci_PpidSubCaptionPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] obj = new JsonPropertyInfo[4];
        // A numeric JSON value such as 7 does not read into this string property unless the
        // options allow it; it has to appear as "7".
        var objInfo0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidSubCaption)obj).PpidNumber,
            Setter = (obj, value) => ((Apci_PpidSubCaption)obj).PpidNumber = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PpidNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidSubCaption).GetProperty("PpidNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo1 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidSubCaption)obj).Language,
            Setter = (obj, value) => ((Apci_PpidSubCaption)obj).Language = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Language",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidSubCaption).GetProperty("Language", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidSubCaption)obj).BitNumber,
            Setter = (obj, value) => ((Apci_PpidSubCaption)obj).BitNumber = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "BitNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidSubCaption).GetProperty("BitNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        var objInfo3 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Apci_PpidSubCaption),
            Converter = null,
            Getter = (obj) => ((Apci_PpidSubCaption)obj).PpidSubCaption,
            Setter = (obj, value) => ((Apci_PpidSubCaption)obj).PpidSubCaption = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PpidSubCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(Apci_PpidSubCaption).GetProperty("PpidSubCaption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, typeof(string), Array.Empty<Type>(), null),
        };
        // Metadata order is PpidNumber, Language, BitNumber, PpidSubCaption, and all four slots of
        // the length-4 array are filled.
        obj[0] = JsonMetadataServices.CreatePropertyInfo(options, objInfo0);
        obj[1] = JsonMetadataServices.CreatePropertyInfo(options, objInfo1);
        obj[2] = JsonMetadataServices.CreatePropertyInfo(options, objInfo2);
        obj[3] = JsonMetadataServices.CreatePropertyInfo(options, objInfo3);
        return obj;
    }
}
