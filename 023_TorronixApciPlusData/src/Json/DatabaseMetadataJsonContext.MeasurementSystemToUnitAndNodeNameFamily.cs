/*
 * Supplies System.Text.Json metadata for three entity types: MeasurementSystem,
 * MeasurementSystemToUnit and NodeNameFamily. Each type gets a cached public accessor, a Create_
 * factory, a property initializer and a serialize handler. The Create_ factory hands the
 * initializer and handler to JsonMetadataServices. The initializers build JsonPropertyInfo arrays
 * whose getter and setter lambdas let the serializer read and fill objects. The handlers write an
 * instance straight to a Utf8JsonWriter, using the PropName_ encoded names. The MeasurementSystem
 * and MeasurementSystemToUnit handlers call each other for nested values, so the nesting of the
 * output follows the object graph.
 */
namespace Torronix.ApciPlus.Data.Json
{
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {

        /// <summary>
        /// Builds the four property descriptors for MeasurementSystem, in the order GlobalId,
        /// CaptionId, DefaultCaption, MeasurementSystemToUnits. This is the same order
        /// MeasurementSystemSerializeHandler writes them in. Each descriptor casts the boxed object
        /// to MeasurementSystem in its getter and setter. Each AttributeProviderFactory finds the
        /// matching public or non-public instance property by reflection, only when attributes are
        /// asked for. The lookup matches on name, exact return type and no index parameters.
        /// </summary>
        private static JsonPropertyInfo[] MeasurementSystemPropInit(JsonSerializerOptions options)
        {
            // The length 4 must equal the number of descriptors filled below. A larger array would
            // leave a null slot, and a smaller one would throw IndexOutOfRangeException on the
            // last assignment.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            // GlobalId is a string. The setter's value! only silences the nullable warning, so a
            // JSON null is stored as null. Converter = null means the string converter is taken
            // from the options.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystem),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).GlobalId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).GlobalId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GlobalId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystem).GetProperty("GlobalId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // CreatePropertyInfo binds the descriptor to these options, so converter and naming
            // settings from the options apply to this property.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // CaptionId is an unsigned 32-bit number. With NumberHandling null here, the
            // type-level and options-level settings decide whether quoted numbers are accepted. A
            // negative or larger-than-uint value in JSON cannot be stored.
            var info1 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystem),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystem).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(uint), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            // DefaultCaption follows the same string pattern as GlobalId: no custom converter, no
            // ignore condition, and the CLR property name is used unchanged.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystem),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).DefaultCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystem).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            // The list property has no converter of its own. Its collection converter comes from
            // the options, and each element is read and written through the
            // MeasurementSystemToUnit metadata below.
            var info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystem),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).MeasurementSystemToUnits,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystem)obj).MeasurementSystemToUnits = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementSystemToUnits",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystem).GetProperty("MeasurementSystemToUnits", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // This fills the last slot, so every index from 0 to 3 is set before the array is
            // returned.
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Fast-path writer for MeasurementSystem that skips the property array. Its property set
        /// and order must stay in step with MeasurementSystemPropInit, or the two paths would
        /// produce different JSON for the same object. For example, an object with CaptionId 3
        /// writes its GlobalId string, then the number 3, then the caption, then the nested list.
        /// </summary>
        private void MeasurementSystemSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.MeasurementSystem value)
        {
            // The handler is also called for a nested value from
            // MeasurementSystemToUnitSerializeHandler, where the MeasurementSystem navigation may
            // be null. In that case a JSON null is written in place of an object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Utf8JsonWriter.WriteString writes JSON null when the string argument is null, so
            // null GlobalId or DefaultCaption values still produce a property.
            writer.WriteString(PropName_GlobalId, value.GlobalId);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            // The name is written on its own because the list handler writes only the value. That
            // handler must write exactly one JSON value, an array or null, to keep the object well
            // formed.
            writer.WritePropertyName(PropName_MeasurementSystemToUnits);
            ListMeasurementSystemToUnitSerializeHandler(writer, value.MeasurementSystemToUnits);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily resolves and caches the MeasurementSystemToUnit type info. The first read goes
        /// through Options.GetTypeInfo, which leads to Create_MeasurementSystemToUnit for this
        /// context. Later reads return the stored _MeasurementSystemToUnit field.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit> MeasurementSystemToUnit
        {
            get => _MeasurementSystemToUnit ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit));
        }

        /// <summary>
        /// If the options carry a custom converter for MeasurementSystemToUnit, that converter's
        /// type info is used and no object metadata is built. Otherwise, object metadata is
        /// assembled from a parameterless constructor, the property initializer and the fast-path
        /// handler.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit> Create_MeasurementSystemToUnit(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit> objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>
                {
                    // On deserialization, the instance comes from the public parameterless
                    // constructor. Properties are then assigned one by one through the setters in
                    // MeasurementSystemToUnitPropInit. No constructor parameters are matched,
                    // because the parameterized creator is null.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.MeasurementSystemToUnit(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => MeasurementSystemToUnitPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = MeasurementSystemToUnitSerializeHandler
                };

                // CreateObjectInfo ties the supplied creator, property initializer and
                // SerializeHandler into one JsonTypeInfo bound to these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit>(options, objectInfo);
                // A null NumberHandling on the type leaves number parsing and writing rules to the
                // options.
                jsonTypeInfo.NumberHandling = null;
            }

            // This runs on both paths, including the custom-converter one, so the returned type
            // info always records this context as its originating resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds eight descriptors for the link type. There are four string keys
        /// (MeasurementSystemFk, PhysicalDimensionFk, UnitGroupFk, UnitFk), the IsDefaultUnit flag,
        /// and three navigation objects. Their order matches
        /// MeasurementSystemToUnitSerializeHandler. The array length must stay 8 while eight slots
        /// are filled.
        /// </summary>
        private static JsonPropertyInfo[] MeasurementSystemToUnitPropInit(JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[8];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).MeasurementSystemFk,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).MeasurementSystemFk = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementSystemFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("MeasurementSystemFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).PhysicalDimensionFk,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).PhysicalDimensionFk = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PhysicalDimensionFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("PhysicalDimensionFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).UnitGroupFk,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).UnitGroupFk = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitGroupFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("UnitGroupFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).UnitFk,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).UnitFk = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("UnitFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            // IsDefaultUnit is a bool. Only JSON true or false map onto it with the default
            // converter.
            var info4 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).IsDefaultUnit,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).IsDefaultUnit = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsDefaultUnit",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("IsDefaultUnit", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            // The MeasurementSystem navigation is described with MeasurementSystem metadata.
            // Reading a link can therefore create a nested MeasurementSystem, whose own list can
            // again contain links.
            var info5 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.MeasurementSystem>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).MeasurementSystem,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).MeasurementSystem = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementSystem",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("MeasurementSystem", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Torronix.ApciPlus.Data.MeasurementSystem), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            // The PhysicalDimension navigation's converter comes from the options, so its shape
            // depends on the metadata registered for PhysicalDimension.
            var info6 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.PhysicalDimension>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).PhysicalDimension,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).PhysicalDimension = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PhysicalDimension",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("PhysicalDimension", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Torronix.ApciPlus.Data.PhysicalDimension), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            // The Unit navigation works the same way as the other two navigations. Its value is
            // resolved through the Unit metadata when read or written by the property path.
            var info7 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.Unit>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).Unit,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.MeasurementSystemToUnit)obj).Unit = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Unit",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystemToUnit).GetProperty("Unit", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Torronix.ApciPlus.Data.Unit), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // This fills the eighth and last slot, leaving no null entries in the returned array.
            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

            return properties;
        }

        /// <summary>
        /// Fast-path writer for a link. It writes four key strings and the bool flag, then hands
        /// each navigation to its own handler after writing its name. A null link is written as
        /// JSON null.
        /// </summary>
        private void MeasurementSystemToUnitSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.MeasurementSystemToUnit value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteString(PropName_MeasurementSystemFk, value.MeasurementSystemFk);
            writer.WriteString(PropName_PhysicalDimensionFk, value.PhysicalDimensionFk);
            writer.WriteString(PropName_UnitGroupFk, value.UnitGroupFk);
            writer.WriteString(PropName_UnitFk, value.UnitFk);
            // WriteBoolean emits the literal true or false under the IsDefaultUnit name.
            writer.WriteBoolean(PropName_IsDefaultUnit, value.IsDefaultUnit);
            writer.WritePropertyName(PropName_MeasurementSystem);
            // This calls back into MeasurementSystemSerializeHandler, which in turn writes that
            // system's list of links. Writing a link whose system lists that same link therefore
            // nests the link again inside its own system.
            MeasurementSystemSerializeHandler(writer, value.MeasurementSystem);
            writer.WritePropertyName(PropName_PhysicalDimension);
            // PhysicalDimensionSerializeHandler and UnitSerializeHandler are expected to write
            // exactly one value each, or null, after their property names.
            PhysicalDimensionSerializeHandler(writer, value.PhysicalDimension);
            writer.WritePropertyName(PropName_Unit);
            UnitSerializeHandler(writer, value.Unit);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Caches the NodeNameFamily type info in _NodeNameFamily on first read, resolving it
        /// through Options.GetTypeInfo like the MeasurementSystemToUnit accessor.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameFamily> NodeNameFamily
        {
            get => _NodeNameFamily ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameFamily>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.NodeNameFamily));
        }

        /// <summary>
        /// Follows the same two paths as Create_MeasurementSystemToUnit. It either reuses a runtime
        /// custom converter for NodeNameFamily, or builds object metadata from its parameterless
        /// constructor, NodeNameFamilyPropInit and NodeNameFamilySerializeHandler.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameFamily> Create_NodeNameFamily(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.NodeNameFamily>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameFamily> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.NodeNameFamily> objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.NodeNameFamily>
                {
                    // Deserialization starts from an empty NodeNameFamily created by the
                    // parameterless constructor. Fields are then filled through the property
                    // setters.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.NodeNameFamily(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => NodeNameFamilyPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameFamily).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = NodeNameFamilySerializeHandler
                };

                // Binds the NodeNameFamily description to these options and returns typed metadata
                // with the fast-path handler attached.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.NodeNameFamily>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The originating resolver is set after either branch, so metadata from a custom
            // converter also points back to this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

    }
}
