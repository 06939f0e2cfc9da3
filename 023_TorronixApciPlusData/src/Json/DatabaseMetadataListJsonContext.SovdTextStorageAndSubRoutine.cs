/*
 * Describes the model types Routine, SovdTextStorage and SubRoutine to System.Text.Json through a
 * serializer context, so the library need not scan their members itself. For each type, a Create_
 * method builds a JsonTypeInfo from three parts: a parameterless constructor, a property
 * initializer that runs later, and a fast-path serialize handler. A public accessor caches
 * whatever the options resolve for that type. The PropInit methods return one JsonPropertyInfo per
 * property, each with static getter and setter delegates that the library uses when reading. The
 * SerializeHandler methods write the same properties straight to a Utf8JsonWriter in a fixed
 * order, using the PropName_ fields as keys.
 */
namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataListJsonContext : System.Text.Json.Serialization.JsonSerializerContext, System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the metadata for Routine's 11 properties, one array slot per property in the
        /// order listed. It has the same shape as SovdTextStoragePropInit, which
        /// Create_SovdTextStorage hands to the library as a deferred initializer. The options
        /// passed in are the ones each property info is bound to.
        /// </summary>
        private static System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] RoutinePropInit(System.Text.Json.JsonSerializerOptions options)
        {
            // The size must equal the number of slots filled below. A slot left unfilled would
            // stay null in the returned array.
            var properties = new System.Text.Json.Serialization.Metadata.JsonPropertyInfo[11];

            // The getter and setter cast the boxed object to Routine, so they only work on Routine
            // instances and throw InvalidCastException otherwise. The value! in each setter only
            // silences nullable warnings and adds no runtime check. JsonPropertyName is null, so
            // the JSON name comes from PropertyName under the options' naming policy.
            var info0 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DiagnosticObjectId,
                Setter = static (obj, value) => ((Routine)obj).DiagnosticObjectId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DiagnosticObjectId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DiagnosticObjectId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), System.Array.Empty<System.Type>(), null),
            };
            // Converter is null, so CreatePropertyInfo takes the converter for string from these
            // options.
            properties[0] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);

            // The attribute provider is a deferred reflection lookup by name, return type and an
            // empty index list. It runs only when attributes on the property are requested.
            // Because NonPublic is included, a non-public declaration also matches, but a property
            // declared with a different type returns null.
            var info1 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).IsSynchronous,
                Setter = static (obj, value) => ((Routine)obj).IsSynchronous = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsSynchronous",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("IsSynchronous", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), System.Array.Empty<System.Type>(), null),
            };
            // IsSynchronous is a plain bool, so the bool converter rejects a JSON null for it
            // instead of storing false.
            properties[1] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);

            // IsAutoStop is bool?, so unlike IsSynchronous it can hold and round-trip a JSON null.
            var info2 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).IsAutoStop,
                Setter = static (obj, value) => ((Routine)obj).IsAutoStop = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsAutoStop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("IsAutoStop", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool?), System.Array.Empty<System.Type>(), null),
            };
            properties[2] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info2);

            // NumberHandling is null here, so the options decide whether a quoted number such as
            // "2.5" is accepted for EstimatedTimeSeconds.
            var info3 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).EstimatedTimeSeconds,
                Setter = static (obj, value) => ((Routine)obj).EstimatedTimeSeconds = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EstimatedTimeSeconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("EstimatedTimeSeconds", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(float?), System.Array.Empty<System.Type>(), null),
            };
            properties[3] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float?>(options, info3);

            // CaptionId and DescriptionId are uint, so negative JSON numbers or values above
            // 4294967295 fail to read.
            var info4 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).CaptionId,
                Setter = static (obj, value) => ((Routine)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("CaptionId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(uint), System.Array.Empty<System.Type>(), null),
            };
            properties[4] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info4);

            var info5 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DescriptionId,
                Setter = static (obj, value) => ((Routine)obj).DescriptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DescriptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DescriptionId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(uint), System.Array.Empty<System.Type>(), null),
            };
            properties[5] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info5);

            // The attribute provider passes typeof(string) even though the property is string?.
            // Nullable reference annotations are not part of the runtime type, so the lookup still
            // matches.
            var info6 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DefaultCaption,
                Setter = static (obj, value) => ((Routine)obj).DefaultCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DefaultCaption", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), System.Array.Empty<System.Type>(), null),
            };
            properties[6] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info6);

            var info7 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DefaultDescription,
                Setter = static (obj, value) => ((Routine)obj).DefaultDescription = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultDescription",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DefaultDescription", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), System.Array.Empty<System.Type>(), null),
            };
            properties[7] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info7);

            // ExecutionStatus is declared as a non-nullable List, but the setter assigns whatever
            // the list converter returns. value! performs no check, so a JSON null for this
            // property is stored as null.
            var info8 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<System.Collections.Generic.List<ExecutionStatus>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).ExecutionStatus,
                Setter = static (obj, value) => ((Routine)obj).ExecutionStatus = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExecutionStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("ExecutionStatus", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(System.Collections.Generic.List<ExecutionStatus>), System.Array.Empty<System.Type>(), null),
            };
            properties[8] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<System.Collections.Generic.List<ExecutionStatus>>(options, info8);

            // SubRoutines is a nullable list whose elements are described by the SubRoutine
            // metadata this context provides through its SubRoutine accessor.
            var info9 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<System.Collections.Generic.List<SubRoutine>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).SubRoutines,
                Setter = static (obj, value) => ((Routine)obj).SubRoutines = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SubRoutines",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("SubRoutines", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(System.Collections.Generic.List<SubRoutine>), System.Array.Empty<System.Type>(), null),
            };
            properties[9] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<System.Collections.Generic.List<SubRoutine>?>(options, info9);

            // LocksAvailable occupies the last slot here and is also the last key written by
            // RoutineSerializeHandler.
            var info10 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).LocksAvailable,
                Setter = static (obj, value) => ((Routine)obj).LocksAvailable = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LocksAvailable",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("LocksAvailable", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), System.Array.Empty<System.Type>(), null),
            };
            properties[10] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info10);

            // Each call allocates and returns a new array.
            return properties;
        }

        /// <summary>
        /// Fast-path writer for Routine, used only for writing; reading goes through the property
        /// infos above. No property carries an ignore condition, so all 11 keys are written in the
        /// order below even when a value is null.
        /// </summary>
        private void RoutineSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Routine? value)
        {
            // A null Routine becomes the JSON literal null rather than an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                // Returning here means WriteStartObject is never called for a null value, so no
                // object is left open.
                return;
            }

            // This WriteStartObject is paired with the WriteEndObject at the end. An exception
            // thrown by any write in between leaves the writer inside an unfinished object.
            writer.WriteStartObject();
            // WriteString writes JSON null when the string is null, so DiagnosticObjectId's key is
            // emitted either way.
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            writer.WriteBoolean(PropName_IsSynchronous, value.IsSynchronous);
            // Nullable values are written in two steps: first the key, then
            // JsonSerializer.Serialize fills the pending value slot. Swapping them would make the
            // writer reject a value that has no key.
            writer.WritePropertyName(PropName_IsAutoStop);
            // With IsAutoStop null this writes null; with true it writes true.
            System.Text.Json.JsonSerializer.Serialize(writer, value.IsAutoStop, NullableBoolean);
            writer.WritePropertyName(PropName_EstimatedTimeSeconds);
            // For EstimatedTimeSeconds of 2.5 this writes 2.5, and for null it writes null.
            // Whether NaN or Infinity can be written is decided by the options' number handling
            // carried in NullableSingle.
            System.Text.Json.JsonSerializer.Serialize(writer, value.EstimatedTimeSeconds, NullableSingle);
            // The uint overload writes the full unsigned range, so 4000000000 appears as-is rather
            // than as a negative number.
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
            // Each list is written by its own handler directly after its key, so the key and the
            // handler call must stay adjacent and matched.
            writer.WritePropertyName(PropName_ExecutionStatus);
            ListExecutionStatusSerializeHandler(writer, value.ExecutionStatus);
            writer.WritePropertyName(PropName_SubRoutines);
            // The SubRoutines list and its elements are written through
            // ListSubRoutineSerializeHandler rather than through the options.
            ListSubRoutineSerializeHandler(writer, value.SubRoutines);
            writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);
            // Closes the object opened by WriteStartObject.
            writer.WriteEndObject();
        }

        /// <summary>
        /// On the first call, this asks Options.GetTypeInfo for SovdTextStorage, casts the result
        /// to the generic form and stores it in _SovdTextStorage; later calls return the stored
        /// instance. There is no lock, so two first calls may both resolve, and the last assignment
        /// is the one kept. The cast throws if the resolved info is not a
        /// JsonTypeInfo&lt;SovdTextStorage&gt;.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<SovdTextStorage> SovdTextStorage
            => _SovdTextStorage ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<SovdTextStorage>)Options.GetTypeInfo(typeof(SovdTextStorage));

        /// <summary>
        /// Builds SovdTextStorage metadata for the given options. Property infos are created later
        /// by the initializer lambda, which captures options and ignores the argument the library
        /// passes to it.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<SovdTextStorage> Create_SovdTextStorage(System.Text.Json.JsonSerializerOptions options)
        {
            // A converter for SovdTextStorage registered in the options at run time takes
            // precedence. In that case jsonTypeInfo is built around that converter, and none of
            // the object metadata below is created.
            if (!TryGetTypeInfoForRuntimeCustomConverter<SovdTextStorage>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<SovdTextStorage> jsonTypeInfo))
            {
                // Instances are created through the parameterless constructor, and no constructor
                // parameters are bound. All values therefore arrive through the property setters
                // from SovdTextStoragePropInit.
                System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<SovdTextStorage> objectInfo = new()
                {
                    ObjectCreator = static () => new SovdTextStorage(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SovdTextStoragePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(SovdTextStorage).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, System.Array.Empty<System.Type>(), null),
                    SerializeHandler = SovdTextStorageSerializeHandler
                };

                jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<SovdTextStorage>(options, objectInfo);
                // A null NumberHandling leaves number handling to the options' default.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so the type info is tied to this context whether it came from
            // a runtime converter or from the object metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SovdTextStoragePropInit(System.Text.Json.JsonSerializerOptions options)
        {
            // Two slots, matching the Id and CaptionId entries filled below.
            var properties = new System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // Id is an int, so unlike the uint CaptionId it accepts negative values.
            var info0 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SovdTextStorage),
                Converter = null,
                Getter = static obj => ((SovdTextStorage)obj).Id,
                Setter = static (obj, value) => ((SovdTextStorage)obj).Id = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SovdTextStorage).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(int), System.Array.Empty<System.Type>(), null),
            };
            properties[0] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // Shares the name CaptionId and the uint type with Routine's property of the same
            // name.
            var info1 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SovdTextStorage),
                Converter = null,
                Getter = static obj => ((SovdTextStorage)obj).CaptionId,
                Setter = static (obj, value) => ((SovdTextStorage)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SovdTextStorage).GetProperty("CaptionId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(uint), System.Array.Empty<System.Type>(), null),
            };
            properties[1] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info1);

            return properties;
        }

        /// <summary>
        /// Writes SovdTextStorage as an object with two numbers. PropName_CaptionId is the same key
        /// field Routine's handler uses, so both types emit an identical CaptionId key.
        /// </summary>
        private void SovdTextStorageSerializeHandler(System.Text.Json.Utf8JsonWriter writer, SovdTextStorage? value)
        {
            // A null SovdTextStorage is written as the JSON literal null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // For Id -3 and CaptionId 7, the object written holds -3 under the Id key and 7 under
            // the CaptionId key, then is closed.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_Id, value.Id);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached the same way as the SovdTextStorage accessor, with _SubRoutine as the backing
        /// field.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<SubRoutine> SubRoutine
            => _SubRoutine ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<SubRoutine>)Options.GetTypeInfo(typeof(SubRoutine));

        /// <summary>
        /// Follows the same steps as Create_SovdTextStorage, but wires SubRoutinePropInit and
        /// SubRoutineSerializeHandler for SubRoutine.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<SubRoutine> Create_SubRoutine(System.Text.Json.JsonSerializerOptions options)
        {
            // A converter for SubRoutine registered at run time wins here too, and the object
            // metadata below is then skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<SubRoutine>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<SubRoutine> jsonTypeInfo))
            {
                // SubRoutine instances come from the parameterless constructor, and their values
                // are set afterwards through the property setters.
                System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<SubRoutine> objectInfo = new()
                {
                    ObjectCreator = static () => new SubRoutine(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SubRoutinePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(SubRoutine).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, System.Array.Empty<System.Type>(), null),
                    SerializeHandler = SubRoutineSerializeHandler
                };

                jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<SubRoutine>(options, objectInfo);
                // A null NumberHandling leaves number handling for SubRoutine to the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the source of the SubRoutine type info on both branches before
            // it is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
