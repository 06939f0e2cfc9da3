#pragma warning disable CS0162, CS0219, CS0414, IL3050

namespace Torronix.ApciPlus.Data.Json;

using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

internal partial class Tea2DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    /// <summary>
    /// Returns the two property descriptors for Apci_ProductGroupMid, ProductId as int and
    /// MidNumber as byte. The array index order is the property order the library sees, and it
    /// matches Apci_ProductGroupMidSerializeHandler, which writes ProductId before MidNumber.
    /// </summary>
    private static JsonPropertyInfo[] Apci_ProductGroupMidPropInit(JsonSerializerOptions options)
    {
        // Getter and Setter cast the untyped object to Apci_ProductGroupMid, so this descriptor
        // only works on that type. A null Converter means the int converter comes from options.
        // AttributeProviderFactory looks the property up by name and by type int only when
        // attributes are asked for, so renaming or retyping ProductId makes that lookup return
        // null.
        var objectInfo0 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).ProductId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).ProductId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProductId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid).GetProperty("ProductId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), [], null),
        };

        // MidNumber is a byte, so it travels as a JSON number from 0 to 255. A JSON number outside
        // that range, such as 300, cannot be read into it.
        var objectInfo1 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).MidNumber,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).MidNumber = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MidNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), [], null),
        };

        // Length 2 matches objectInfo0 and objectInfo1. Adding a property means growing this array
        // and filling the new slot, or the library receives a null entry.
        var properties = new JsonPropertyInfo[2];
        properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, objectInfo0);
        properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, objectInfo1);

        return properties;
    }

    /// <summary>
    /// Writes an Apci_ProductGroupMid directly, without going through the descriptors above. A null
    /// reference becomes the JSON literal null. Otherwise, for ProductId 12 and MidNumber 3, it
    /// writes an object holding 12 under PropName_ProductId and then 3 under PropName_MidNumber.
    /// </summary>
    private void Apci_ProductGroupMidSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        writer.WriteNumber(PropName_ProductId, value.ProductId);
        writer.WriteNumber(PropName_MidNumber, value.MidNumber);

        writer.WriteEndObject();
    }

    /// <summary>
    /// On the first read this calls Options.GetTypeInfo and stores the result in
    /// _Apci_ProductGroupMidParameter, so later reads skip the lookup. The cast expects the options
    /// to resolve this type to a JsonTypeInfo of the same generic type.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> Apci_ProductGroupMidParameter
    {
        get => _Apci_ProductGroupMidParameter ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter));
    }

    /// <summary>
    /// Produces the Apci_ProductGroupMidParameter metadata for the given options. If
    /// TryGetTypeInfoForRuntimeCustomConverter reports true, its out value is used as is and the
    /// object description below is skipped. Otherwise the metadata is put together from the
    /// parameterless constructor, Apci_ProductGroupMidParameterPropInit and
    /// Apci_ProductGroupMidParameterSerializeHandler.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> Create_Apci_ProductGroupMidParameter(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>
            {
                // No parameterized-constructor creator is given, so reading JSON creates an empty
                // instance first and then fills it through the property setters. The property
                // initializer lambda ignores its argument and calls PropInit with the options
                // captured from this method.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_ProductGroupMidParameterPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, [], null),
                SerializeHandler = Apci_ProductGroupMidParameterSerializeHandler,
            };

            // Reached only when no runtime custom converter was found; the JsonObjectInfoValues
            // above are bound to the same options that PropInit will receive.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default;
        }

        // Set after both branches, so metadata that came from a custom converter also records this
        // context as its originating resolver.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Describes ProductId (int), MidNumber (byte) and ParameterCode (string) for
    /// Apci_ProductGroupMidParameter. This is the same order in which
    /// Apci_ProductGroupMidParameterSerializeHandler writes them. It runs when the library invokes
    /// the property initializer set up in Create_Apci_ProductGroupMidParameter.
    /// </summary>
    private static JsonPropertyInfo[] Apci_ProductGroupMidParameterPropInit(JsonSerializerOptions options)
    {
        // Same shape as the ProductId descriptor of Apci_ProductGroupMid, but the casts target
        // Apci_ProductGroupMidParameter. Although the JSON names are the same, the two descriptors
        // cannot be swapped between the types.
        var objectInfo0 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ProductId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ProductId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProductId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("ProductId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), [], null),
        };

        var objectInfo1 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).MidNumber,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).MidNumber = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MidNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), [], null),
        };

        // ParameterCode is the only reference-typed property here. With IgnoreCondition null,
        // whether a null ParameterCode is left out is decided by the options, not by this
        // descriptor.
        var objectInfo2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ParameterCode,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ParameterCode = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ParameterCode",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("ParameterCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), [], null),
        };

        // Three slots, one for each descriptor above, in the order ProductId, MidNumber,
        // ParameterCode.
        var properties = new JsonPropertyInfo[3];
        properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, objectInfo0);
        properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, objectInfo1);
        properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, objectInfo2);

        return properties;
    }

    /// <summary>
    /// A null object becomes JSON null. Otherwise it writes two numbers and one string in a fixed
    /// order. For ProductId 7, MidNumber 2 and a null ParameterCode, the object holds 7, 2 and a
    /// JSON null, because Utf8JsonWriter writes null for a null string value rather than dropping
    /// the property.
    /// </summary>
    private void Apci_ProductGroupMidParameterSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        writer.WriteNumber(PropName_ProductId, value.ProductId);
        writer.WriteNumber(PropName_MidNumber, value.MidNumber);
        writer.WriteString(PropName_ParameterCode, value.ParameterCode);

        writer.WriteEndObject();
    }

    /// <summary>
    /// Uses the same lazy lookup as the other accessors, cached in _Apci_Quantity after the first
    /// read.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> Apci_Quantity
    {
        get => _Apci_Quantity ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity));
    }

    /// <summary>
    /// Follows the pattern of Create_Apci_ProductGroupMidParameter, using Apci_QuantityPropInit for
    /// the property list and Apci_QuantitySerializeHandler for writing.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> Create_Apci_Quantity(JsonSerializerOptions options)
    {
        // A true result keeps the custom-converter metadata, and no object description is built
        // for Apci_Quantity.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>
            {
                // Reading JSON creates an Apci_Quantity through its parameterless constructor and
                // then sets QuantityCode through the setter.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_QuantityPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, [], null),
                SerializeHandler = Apci_QuantitySerializeHandler,
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Apci_Quantity exposes a single property, QuantityCode, typed byte. The one-slot array at the
    /// end has to grow if more properties are added.
    /// </summary>
    private static JsonPropertyInfo[] Apci_QuantityPropInit(JsonSerializerOptions options)
    {
        // As a byte, QuantityCode accepts JSON numbers from 0 to 255 only.
        var objectInfo0 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity)obj).QuantityCode,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity)obj).QuantityCode = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "QuantityCode",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), [], null),
        };

        var properties = new JsonPropertyInfo[1];
        properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, objectInfo0);

        return properties;
    }

    /// <summary>
    /// For QuantityCode 5 it writes a one-member object with 5 under PropName_QuantityCode. A null
    /// Apci_Quantity writes the literal null instead of an object.
    /// </summary>
    private void Apci_QuantitySerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);

        writer.WriteEndObject();
    }

    /// <summary>
    /// Resolves Apci_RamPassword metadata through Options.GetTypeInfo on the first read and keeps
    /// it in _Apci_RamPassword.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> Apci_RamPassword
    {
        get => _Apci_RamPassword ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword));
    }

    /// <summary>
    /// Same steps as the other Create_ methods. The metadata pairs Apci_RamPasswordPropInit with
    /// Apci_RamPasswordSerializeHandler and uses the parameterless constructor for reading.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> Create_Apci_RamPassword(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>
            {
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_RamPasswordPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, [], null),
                SerializeHandler = Apci_RamPasswordSerializeHandler,
            };

            // Runs only when no runtime custom converter handles Apci_RamPassword.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Describes PartNumber (string), then PWReadWriteHighByte and PWReadWriteLowByte (both byte),
    /// matching the write order in Apci_RamPasswordSerializeHandler. The two bytes stay separate
    /// JSON properties, and nothing here combines them into a single value.
    /// </summary>
    private static JsonPropertyInfo[] Apci_RamPasswordPropInit(JsonSerializerOptions options)
    {
        // PartNumber is a string. With IgnoreCondition null, the options decide whether a null
        // value is omitted when this descriptor is used.
        var objectInfo0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PartNumber,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PartNumber = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "PartNumber",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), [], null),
        };

        // The high byte is its own JSON number from 0 to 255, independent of the low byte.
        var objectInfo1 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteHighByte,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteHighByte = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "PWReadWriteHighByte",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PWReadWriteHighByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), [], null),
        };

        // The low byte follows the high byte in the property order, and a value above 255 cannot
        // be read into it.
        var objectInfo2 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteLowByte,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteLowByte = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "PWReadWriteLowByte",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PWReadWriteLowByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), [], null),
        };

        // Index 0 is the string and indexes 1 and 2 are the two bytes. This order has to stay the
        // same as the descriptor order above.
        var properties = new JsonPropertyInfo[3];
        properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, objectInfo0);
        properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, objectInfo1);
        properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, objectInfo2);

        return properties;
    }

    /// <summary>
    /// A null object writes JSON null. Otherwise, for PartNumber "A1", PWReadWriteHighByte 0x12 and
    /// PWReadWriteLowByte 0x34, it writes "A1" and then the decimal numbers 18 and 52, with each
    /// byte under its own name. A null PartNumber is written as JSON null.
    /// </summary>
    private void Apci_RamPasswordSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        writer.WriteString(PropName_PartNumber, value.PartNumber);
        writer.WriteNumber(PropName_PWReadWriteHighByte, value.PWReadWriteHighByte);
        writer.WriteNumber(PropName_PWReadWriteLowByte, value.PWReadWriteLowByte);

        writer.WriteEndObject();
    }

    /// <summary>
    /// Resolves Apci_Unit metadata through Options.GetTypeInfo on the first read and keeps it in
    /// _Apci_Unit, so later reads return the cached instance.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> Apci_Unit
    {
        get => _Apci_Unit ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit));
    }
}
