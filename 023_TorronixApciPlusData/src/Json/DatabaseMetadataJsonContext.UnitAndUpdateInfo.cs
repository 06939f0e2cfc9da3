/*
 * Supplies System.Text.Json metadata and fast write paths for SubRoutine and Unit, and lazily
 * cached type-info accessors for Unit and UpdateInfo, as part of a partial JsonSerializerContext.
 * The Unit and UpdateInfo accessors ask Options for the type info on first use and cache it in a
 * backing field. Create_Unit either adopts the type info from a runtime custom-converter check or
 * assembles object metadata from a parameterless constructor, the UnitPropInit descriptors and
 * UnitSerializeHandler. The serialize handlers write each object's properties in a fixed order.
 * UnitSerializeHandler hands its nested PhysicalDimension value to
 * PhysicalDimensionSerializeHandler.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

internal partial class DatabaseMetadataJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Builds SubRoutine's six property descriptors. Each descriptor's getter and setter cast the
    /// boxed object to SubRoutine, so passing any other type throws InvalidCastException.
    /// JsonPropertyName is null, so the JSON name comes from PropertyName, subject to any naming
    /// policy in options. AttributeProviderFactory runs only when attributes are requested. It
    /// looks up the CLR property by its name and exact type, so renaming or retyping a property
    /// must be mirrored here.
    /// </summary>
    private static JsonPropertyInfo[] SubRoutinePropInit(JsonSerializerOptions options)
    {
        // The array length must equal the number of descriptors that follow. A seventh entry
        // without raising the length fails to compile.
        return new JsonPropertyInfo[6]
        {
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).Id,
                Setter = delegate(object obj, byte value)
                {
                    ((SubRoutine)obj).Id = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("Id", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(byte), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).RoutineFk,
                Setter = delegate(object obj, string value)
                {
                    ((SubRoutine)obj).RoutineFk = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RoutineFk",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("RoutineFk", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).CaptionId,
                Setter = delegate(object obj, uint value)
                {
                    ((SubRoutine)obj).CaptionId = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("CaptionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(uint), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).DefaultCaption,
                Setter = delegate(object obj, string value)
                {
                    ((SubRoutine)obj).DefaultCaption = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("DefaultCaption", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).InputDataDefinition,
                Setter = delegate(object obj, string value)
                {
                    ((SubRoutine)obj).InputDataDefinition = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InputDataDefinition",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("InputDataDefinition", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SubRoutine),
                Converter = null,
                Getter = (object obj) => ((SubRoutine)obj).OutputDataDefinition,
                Setter = delegate(object obj, string value)
                {
                    ((SubRoutine)obj).OutputDataDefinition = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OutputDataDefinition",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(SubRoutine).GetProperty("OutputDataDefinition", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
        };
    }

    /// <summary>
    /// Writes a SubRoutine directly with the writer instead of going through the descriptors. Id (a
    /// byte, 0–255) and CaptionId are written as plain JSON integers. The four strings are written
    /// as JSON strings, and a null string becomes the JSON null literal.
    /// </summary>
    private void SubRoutineSerializeHandler(Utf8JsonWriter writer, SubRoutine? value)
    {
        // A null SubRoutine becomes the JSON literal null, not an empty object, so the caller
        // still gets exactly one JSON value.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // The order of these writes is the property order in the output. Reordering them changes
        // the JSON text but not what a reader gets back by name.
        writer.WriteStartObject();
        writer.WriteNumber(PropName_Id, value.Id);
        writer.WriteString(PropName_RoutineFk, value.RoutineFk);
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        writer.WriteString(PropName_InputDataDefinition, value.InputDataDefinition);
        writer.WriteString(PropName_OutputDataDefinition, value.OutputDataDefinition);
        writer.WriteEndObject();
    }

    /// <summary>
    /// The ?? assignment caches the type info on first access, so later reads skip the Options
    /// lookup. The cast assumes the resolver returns info typed for Unit, and a mismatched
    /// registration throws InvalidCastException here.
    /// </summary>
    public JsonTypeInfo<Unit> Unit => _Unit ?? (_Unit = (JsonTypeInfo<Unit>)Options.GetTypeInfo(typeof(Unit)));

    /// <summary>
    /// Uses the same lazy, cached lookup as the Unit accessor, but for UpdateInfo.
    /// </summary>
    public JsonTypeInfo<UpdateInfo> UpdateInfo => _UpdateInfo ?? (_UpdateInfo = (JsonTypeInfo<UpdateInfo>)Options.GetTypeInfo(typeof(UpdateInfo)));

    /// <summary>
    /// Produces Unit's type info when the options resolve that type. Both branches end by tagging
    /// the result with this context as its originating resolver.
    /// </summary>
    private JsonTypeInfo<Unit> Create_Unit(JsonSerializerOptions options)
    {
        // When the runtime custom-converter check succeeds, its type info is used as is, and none
        // of the metadata below is built.
        if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<Unit> jsonTypeInfo))
        {
            // Property metadata is deferred through a lambda that captures options, so
            // UnitPropInit runs only when the descriptors are first needed. There is no
            // parameterized-constructor path, so deserialization always calls new Unit() and then
            // the setters.
            JsonObjectInfoValues<Unit> objectInfo = new JsonObjectInfoValues<Unit>
            {
                ObjectCreator = () => new Unit(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = (JsonSerializerContext _) => UnitPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(Unit).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null),
                SerializeHandler = new Action<Utf8JsonWriter, Unit>(UnitSerializeHandler)
            };
            // Combines the creator, the deferred property initializer and the fast-path handler
            // into a single object type info bound to these options.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // A null NumberHandling leaves the number handling configured on options in effect for
            // Unit.
            jsonTypeInfo.NumberHandling = null;
        }

        // This is set on both the custom-converter branch and the built branch, so either type
        // info reports this context as its origin.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Builds Unit's ten property descriptors. They include two doubles for the factor and offset,
    /// an int for the decimal delta, a bool for inversion, and a nested PhysicalDimension object.
    /// Every Converter is null, so each value uses the converter that options provide for its type.
    /// For PhysicalDimension that means the nested type's own metadata.
    /// </summary>
    private static JsonPropertyInfo[] UnitPropInit(JsonSerializerOptions options)
    {
        // The array length must equal the ten descriptors that follow.
        return new JsonPropertyInfo[10]
        {
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).GlobalId,
                Setter = delegate(object obj, string value)
                {
                    ((Unit)obj).GlobalId = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GlobalId",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("GlobalId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).FactorSIToUnit,
                Setter = delegate(object obj, double value)
                {
                    ((Unit)obj).FactorSIToUnit = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FactorSIToUnit",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("FactorSIToUnit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(double), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).OffsetSiToUnit,
                Setter = delegate(object obj, double value)
                {
                    ((Unit)obj).OffsetSiToUnit = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OffsetSiToUnit",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("OffsetSiToUnit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(double), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).PhysicalDimensionFk,
                Setter = delegate(object obj, string value)
                {
                    ((Unit)obj).PhysicalDimensionFk = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PhysicalDimensionFk",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("PhysicalDimensionFk", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).CaptionId,
                Setter = delegate(object obj, uint value)
                {
                    ((Unit)obj).CaptionId = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("CaptionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(uint), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).DefaultCaption,
                Setter = delegate(object obj, string value)
                {
                    ((Unit)obj).DefaultCaption = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("DefaultCaption", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).DeltaNumberOfDecimals,
                Setter = delegate(object obj, int value)
                {
                    ((Unit)obj).DeltaNumberOfDecimals = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DeltaNumberOfDecimals",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("DeltaNumberOfDecimals", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(int), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).InvertCalculationSIToUnit,
                Setter = delegate(object obj, bool value)
                {
                    ((Unit)obj).InvertCalculationSIToUnit = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InvertCalculationSIToUnit",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("InvertCalculationSIToUnit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(bool), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).UnitGroup,
                Setter = delegate(object obj, string value)
                {
                    ((Unit)obj).UnitGroup = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitGroup",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("UnitGroup", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
            }),
            JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<PhysicalDimension>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Unit),
                Converter = null,
                Getter = (object obj) => ((Unit)obj).PhysicalDimension,
                Setter = delegate(object obj, PhysicalDimension value)
                {
                    ((Unit)obj).PhysicalDimension = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PhysicalDimension",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(Unit).GetProperty("PhysicalDimension", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(PhysicalDimension), Array.Empty<Type>(), null)
            }),
        };
    }

    /// <summary>
    /// Writes a Unit property by property in a fixed order. Doubles go through WriteNumber, which
    /// throws ArgumentException for NaN or infinity because JSON has no literal for them. For
    /// example, FactorSIToUnit = 1000.0 is written as a plain number, and double.NaN stops
    /// serialization with that exception.
    /// </summary>
    private void UnitSerializeHandler(Utf8JsonWriter writer, Unit? value)
    {
        // A null Unit is written as the JSON null literal. Nothing is written for its nested
        // dimension.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // Strings become JSON strings, with null strings written as null. The int and uint values
        // become integers, and InvertCalculationSIToUnit becomes true or false.
        writer.WriteStartObject();
        writer.WriteString(PropName_GlobalId, value.GlobalId);
        writer.WriteNumber(PropName_FactorSIToUnit, value.FactorSIToUnit);
        writer.WriteNumber(PropName_OffsetSiToUnit, value.OffsetSiToUnit);
        writer.WriteString(PropName_PhysicalDimensionFk, value.PhysicalDimensionFk);
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        writer.WriteNumber(PropName_DeltaNumberOfDecimals, value.DeltaNumberOfDecimals);
        writer.WriteBoolean(PropName_InvertCalculationSIToUnit, value.InvertCalculationSIToUnit);
        writer.WriteString(PropName_UnitGroup, value.UnitGroup);
        // Only the property name is written here. The nested handler must then write exactly one
        // value, either an object or null, or the enclosing object would be left with a name and
        // no value.
        writer.WritePropertyName(PropName_PhysicalDimension);
        PhysicalDimensionSerializeHandler(writer, value.PhysicalDimension);
        // Closes the object opened above. Every path that reaches here has written all ten
        // properties, including the nested dimension.
        writer.WriteEndObject();
    }
}
