/*
 * Supplies System.Text.Json metadata for NodeNameFamily, NodeNameType and MeasurementSystemToUnit
 * inside the partial DatabaseMetadataListJsonContext. The public properties cache a JsonTypeInfo
 * per type, resolved through Options. A Create_ method builds each one from a parameterless
 * constructor, a lazily run property initializer and a handler that writes the object directly.
 * Each PropInit method returns one JsonPropertyInfo per public property, and each SerializeHandler
 * writes those properties in a fixed order. MeasurementSystemToUnit nests three related objects by
 * calling their own handlers in this partial class, so its output depends on them.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json;

internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Cached entry point for NodeNameFamily metadata, read by callers that pass the context's type
    /// info to JsonSerializer.
    /// </summary>
    public JsonTypeInfo<NodeNameFamily> NodeNameFamily
    {
        // On first read the backing field is null, so Options.GetTypeInfo resolves the metadata
        // and ??= stores it; later reads reuse that instance. The cast throws InvalidCastException
        // if the resolver returns metadata for another type.
        get => _NodeNameFamily ??= (JsonTypeInfo<NodeNameFamily>)Options.GetTypeInfo(typeof(NodeNameFamily));
    }

    /// <summary>
    /// Builds NodeNameFamily metadata from the options it is given and ties it back to this
    /// context.
    /// </summary>
    private JsonTypeInfo<NodeNameFamily> Create_NodeNameFamily(JsonSerializerOptions options)
    {
        // A converter for NodeNameFamily registered on the options at runtime takes precedence;
        // only when none applies is the object contract below built.
        if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<NodeNameFamily> jsonTypeInfo))
        {
            // The object is made through its parameterless constructor and then filled by setters,
            // because no parameterized creator or constructor parameter metadata is supplied.
            // Property metadata is built only when the initializer lambda runs, and that lambda
            // captures the options passed to this method.
            JsonObjectInfoValues<NodeNameFamily> objectInfo = new()
            {
                ObjectCreator = static () => new NodeNameFamily(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => NodeNameFamilyPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(NodeNameFamily).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, [], modifiers: null),
                SerializeHandler = NodeNameFamilySerializeHandler
            };

            // CreateObjectInfo combines the contract with the options; SerializeHandler is the
            // direct writer the serializer can use when the options permit it.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // Null leaves number handling to the options rather than fixing it for this type.
            jsonTypeInfo.NumberHandling = null;
        }

        // Set on both branches, so converter-based metadata is also marked as coming from this
        // context.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Returns the four NodeNameFamily properties in declaration order: Value, CaptionId,
    /// DefaultCaption, Description.
    /// </summary>
    private static JsonPropertyInfo[] NodeNameFamilyPropInit(JsonSerializerOptions options)
    {
        // The array size must equal the number of info blocks below; one more property without a
        // bigger array throws IndexOutOfRangeException.
        var properties = new JsonPropertyInfo[4];

        // Value is a ushort, so on read a JSON number outside 0 to 65535 fails conversion instead
        // of being truncated.
        var info0 = new JsonPropertyInfoValues<ushort>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeNameFamily),
            Converter = null,
            Getter = static (obj) => ((NodeNameFamily)obj).Value,
            Setter = static (obj, value) => ((NodeNameFamily)obj).Value = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Value",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NodeNameFamily).GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(ushort), [], modifiers: null)
        };
        // Each entry uses the default converter for its declared type, because Converter is null.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

        // CaptionId is a uint, so negative JSON numbers are rejected when the metadata path is
        // used to read it.
        var info1 = new JsonPropertyInfoValues<uint>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeNameFamily),
            Converter = null,
            Getter = static (obj) => ((NodeNameFamily)obj).CaptionId,
            Setter = static (obj, value) => ((NodeNameFamily)obj).CaptionId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NodeNameFamily).GetProperty("CaptionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(uint), [], modifiers: null)
        };
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

        // DefaultCaption is a nullable string, so JSON null reads as a null property value.
        var info2 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeNameFamily),
            Converter = null,
            Getter = static (obj) => ((NodeNameFamily)obj).DefaultCaption,
            Setter = static (obj, value) => ((NodeNameFamily)obj).DefaultCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NodeNameFamily).GetProperty("DefaultCaption", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

        // Description follows the same nullable string rules as DefaultCaption.
        var info3 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeNameFamily),
            Converter = null,
            Getter = static (obj) => ((NodeNameFamily)obj).Description,
            Setter = static (obj, value) => ((NodeNameFamily)obj).Description = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Description",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NodeNameFamily).GetProperty("Description", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

        // The order here sets the property order for metadata-driven serialization.
        return properties;
    }

    /// <summary>
    /// Writes a NodeNameFamily directly, without going through the property metadata.
    /// </summary>
    private void NodeNameFamilySerializeHandler(Utf8JsonWriter writer, NodeNameFamily value)
    {
        // A null instance becomes a JSON null literal instead of an object.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        // Emits the four members in the same order as NodeNameFamilyPropInit, under the encoded
        // names held in the PropName_ fields.
        writer.WriteStartObject();
        // The ushort is written as a plain JSON number, so Value 7 with CaptionId 1200 gives 7 and
        // 1200 as bare numbers.
        writer.WriteNumber(PropName_Value, value.Value);
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        // When a string is null, WriteString writes a JSON null for that property, so the key is
        // still present.
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        writer.WriteString(PropName_Description, value.Description);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Cached entry point for NodeNameType metadata, filled by the same ??= pattern as
    /// NodeNameFamily.
    /// </summary>
    public JsonTypeInfo<NodeNameType> NodeNameType
    {
        get => _NodeNameType ??= (JsonTypeInfo<NodeNameType>)Options.GetTypeInfo(typeof(NodeNameType));
    }

    /// <summary>
    /// Same construction steps as Create_NodeNameFamily, bound to the NodeNameType property
    /// initializer and serialize handler.
    /// </summary>
    private JsonTypeInfo<NodeNameType> Create_NodeNameType(JsonSerializerOptions options)
    {
        // A runtime custom converter for NodeNameType bypasses the object contract.
        if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<NodeNameType> jsonTypeInfo))
        {
            JsonObjectInfoValues<NodeNameType> objectInfo = new()
            {
                ObjectCreator = static () => new NodeNameType(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => NodeNameTypePropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(NodeNameType).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, [], modifiers: null),
                SerializeHandler = NodeNameTypeSerializeHandler
            };
            // The resulting metadata inherits number handling from the options because
            // NumberHandling is set to null.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        // OriginatingResolver records this context as the source of the metadata for both
        // branches.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Returns eight MeasurementSystemToUnit properties: four string keys, a bool flag, then the
    /// three related objects those keys name.
    /// </summary>
    private static JsonPropertyInfo[] MeasurementSystemToUnitPropInit(JsonSerializerOptions options)
    {
        // Eight slots, matching info0 through info7; the indexes must stay contiguous.
        var properties = new JsonPropertyInfo[8];

        // The four Fk properties are nullable strings, each read and written as a JSON string or
        // null.
        var info0 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).MeasurementSystemFk,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).MeasurementSystemFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "MeasurementSystemFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("MeasurementSystemFk", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

        var info1 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).PhysicalDimensionFk,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).PhysicalDimensionFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PhysicalDimensionFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("PhysicalDimensionFk", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

        var info2 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).UnitGroupFk,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).UnitGroupFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "UnitGroupFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("UnitGroupFk", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

        var info3 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).UnitFk,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).UnitFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "UnitFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("UnitFk", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(string), [], modifiers: null)
        };
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

        // IsDefaultUnit is a non-nullable bool, so a JSON null for it fails on read.
        var info4 = new JsonPropertyInfoValues<bool>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).IsDefaultUnit,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).IsDefaultUnit = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "IsDefaultUnit",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("IsDefaultUnit", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(bool), [], modifiers: null)
        };
        properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

        // The related objects use the default converter for their types, so their metadata must
        // also be resolvable from the same options.
        var info5 = new JsonPropertyInfoValues<MeasurementSystem>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).MeasurementSystem,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).MeasurementSystem = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "MeasurementSystem",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("MeasurementSystem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(MeasurementSystem), [], modifiers: null)
        };
        properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

        // PhysicalDimension is matched by reflection with its exact property type, as each
        // AttributeProviderFactory here does.
        var info6 = new JsonPropertyInfoValues<PhysicalDimension>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).PhysicalDimension,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).PhysicalDimension = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PhysicalDimension",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("PhysicalDimension", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(PhysicalDimension), [], modifiers: null)
        };
        properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

        // Unit is the last property and fills the final array slot.
        var info7 = new JsonPropertyInfoValues<Unit>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(MeasurementSystemToUnit),
            Converter = null,
            Getter = static (obj) => ((MeasurementSystemToUnit)obj).Unit,
            Setter = static (obj, value) => ((MeasurementSystemToUnit)obj).Unit = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Unit",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(MeasurementSystemToUnit).GetProperty("Unit", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, typeof(Unit), [], modifiers: null)
        };
        properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

        // Metadata-driven output follows this order, and the direct handler below uses the same
        // order.
        return properties;
    }

    /// <summary>
    /// Writes a MeasurementSystemToUnit directly, nesting the three related objects through their
    /// own handlers.
    /// </summary>
    private void MeasurementSystemToUnitSerializeHandler(Utf8JsonWriter writer, MeasurementSystemToUnit value)
    {
        // A null instance becomes JSON null, and none of the nested handlers are called.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        // The four key strings come first; a null key is written as a JSON null.
        writer.WriteString(PropName_MeasurementSystemFk, value.MeasurementSystemFk);
        writer.WriteString(PropName_PhysicalDimensionFk, value.PhysicalDimensionFk);
        writer.WriteString(PropName_UnitGroupFk, value.UnitGroupFk);
        writer.WriteString(PropName_UnitFk, value.UnitFk);
        // The flag is always written as true or false.
        writer.WriteBoolean(PropName_IsDefaultUnit, value.IsDefaultUnit);
        // The property name must be written before the nested handler runs, because those handlers
        // write only a value.
        writer.WritePropertyName(PropName_MeasurementSystem);
        // The ! operator only suppresses the nullable warning; a null MeasurementSystem is still
        // passed on, and the output then depends on MeasurementSystemSerializeHandler.
        MeasurementSystemSerializeHandler(writer, value.MeasurementSystem!);
        writer.WritePropertyName(PropName_PhysicalDimension);
        // PhysicalDimension is written the same way, with the name followed by the value from its
        // own handler.
        PhysicalDimensionSerializeHandler(writer, value.PhysicalDimension!);
        writer.WritePropertyName(PropName_Unit);
        // Unit is the last nested value and follows the same pattern.
        UnitSerializeHandler(writer, value.Unit!);

        // Closes the object opened above; every path that reaches WriteStartObject also reaches
        // this call, so start and end stay balanced.
        writer.WriteEndObject();
    }
}
