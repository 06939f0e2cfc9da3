/*
 * Provides System.Text.Json metadata and direct write paths for MainSoftware and for the lists,
 * the byte-array tuple and the AccessModeType enum shown here. Most types follow one pattern. A
 * public property caches the typed JsonTypeInfo it gets from Options.GetTypeInfo, a Create_ method
 * builds that metadata unless the runtime-converter helper supplies it, and a serialize handler
 * writes values straight to a Utf8JsonWriter. Each list handler passes its elements to that
 * element type's own handler, so writing a list chains through the handlers of the types inside
 * it. Enums use JsonStringEnumConverter, so they appear as member names rather than numbers.
 */
#pragma warning disable CS0162
#pragma warning disable IL2026
#pragma warning disable IL2057
#pragma warning disable IL3050

namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::MainSoftware))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the metadata for List&lt;DTCImplementationInfoText&gt;, used both for reading and
        /// for writing that list. It returns whatever the helper supplies, or else a collection
        /// description built from an empty-list factory and the direct writer below.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> Create_ListDTCImplementationInfoText(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the helper returns true, its type info is kept and the collection description
            // below is skipped. Either way the OriginatingResolver step at the end still runs on
            // the result.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::DTCImplementationInfoText>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> jsonTypeInfo))
            {
                // ObjectCreator gives deserialization an empty list to append items into.
                // SerializeHandler points at the direct writer below, which the serializer may use
                // instead of the converter-based path.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::DTCImplementationInfoText>(),
                    SerializeHandler = ListDTCImplementationInfoTextSerializeHandler
                };

                // CreateListInfo pairs the list type with its element type, so reading knows what
                // each JSON array item must become.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>, global::DTCImplementationInfoText>(options, objectInfo);
                // Sets the per-type number handling to its default value. This touches only
                // metadata built in this branch, not a type info returned by the helper.
                jsonTypeInfo.NumberHandling = default;
            }

            // Marks this context as the resolver that produced the metadata, whichever branch
            // created it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes the list as a JSON array, or as the null literal when the list itself is null.
        /// For example, a two-item list becomes [first,second], each item written by
        /// DTCImplementationInfoTextSerializeHandler, and an empty list becomes [].
        /// </summary>
        private void ListDTCImplementationInfoTextSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::DTCImplementationInfoText>? value)
        {
            // The null check runs before WriteStartArray, so a null list never leaves an unclosed
            // array on the writer.
            if (value == null)
            {
                writer.WriteNullValue();
                // This early return is what keeps the loop below from reading Count on a null
                // reference.
                return;
            }

            writer.WriteStartArray();

            // Items are written in index order, and each one, null or not, is handed unchanged to
            // the element handler.
            for (int i = 0; i < value.Count; i++)
            {
                DTCImplementationInfoTextSerializeHandler(writer, value[i]);
            }

            // Closes the array opened above; the start and end calls must stay paired or the
            // writer's output is malformed.
            writer.WriteEndArray();
        }

        /// <summary>
        /// Lazily resolves and caches the List&lt;ExecutionStatus&gt; metadata. The first read asks
        /// Options.GetTypeInfo and casts the result, and later reads return the stored
        /// _ListExecutionStatus.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> ListExecutionStatus
        {
            // ??= assigns only while the field is null, so after the first successful read
            // Options.GetTypeInfo is not consulted again for this type.
            get => _ListExecutionStatus ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ExecutionStatus>));
        }

        /// <summary>
        /// Uses the same two-branch construction as the other lists. A type info from the helper
        /// wins, and otherwise a List&lt;ExecutionStatus&gt; description is built with an
        /// empty-list factory and the handler below.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> Create_ListExecutionStatus(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ExecutionStatus>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ExecutionStatus>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ExecutionStatus>(),
                    SerializeHandler = ListExecutionStatusSerializeHandler
                };

                // The second type argument, ExecutionStatus, tells the reader what each array item
                // is parsed into.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ExecutionStatus>, global::ExecutionStatus>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes null for a null list, otherwise an array whose items are produced one by one by
        /// ExecutionStatusSerializeHandler. Example: three statuses give three consecutive values
        /// between [ and ].
        /// </summary>
        private void ListExecutionStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ExecutionStatus>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                ExecutionStatusSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Caches the List&lt;FcToDtc&gt; metadata in _ListFcToDtc on first access. The cast is
        /// valid because the metadata for this list is created generic over exactly
        /// List&lt;FcToDtc&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> ListFcToDtc
        {
            get => _ListFcToDtc ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::FcToDtc>));
        }

        /// <summary>
        /// Builds List&lt;FcToDtc&gt; metadata unless the helper already returns it. Both outcomes
        /// end by recording this context as the origin.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> Create_ListFcToDtc(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::FcToDtc>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::FcToDtc>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::FcToDtc>(),
                    SerializeHandler = ListFcToDtcSerializeHandler
                };

                // Describes a growable list whose items are FcToDtc, combining the factory and
                // writer set just above.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::FcToDtc>, global::FcToDtc>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Emits null, or an array in which FcToDtcSerializeHandler writes each entry, keeping the
        /// list's order.
        /// </summary>
        private void ListFcToDtcSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::FcToDtc>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Every element goes through the per-type handler, so a change to how FcToDtc is
                // written shows up inside this array as well.
                FcToDtcSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Lazily cached metadata for List&lt;MswToFailureComponent&gt;. Once
        /// _ListMswToFailureComponent is set, the options are not queried again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> ListMswToFailureComponent
        {
            get => _ListMswToFailureComponent ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToFailureComponent>));
        }

        /// <summary>
        /// Returns the helper's type info when it provides one. Otherwise it builds a list
        /// description for MswToFailureComponent items.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> Create_ListMswToFailureComponent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToFailureComponent>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToFailureComponent>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToFailureComponent>(),
                    SerializeHandler = ListMswToFailureComponentSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>, global::MswToFailureComponent>(options, objectInfo);
                // The default number handling applies only to the metadata built in this branch.
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a null list as null and an empty one as [], and otherwise delegates each
        /// MswToFailureComponent to its own handler between the array brackets.
        /// </summary>
        private void ListMswToFailureComponentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::MswToFailureComponent>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                MswToFailureComponentSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// First access fetches and casts the List&lt;MswToParameter&gt; metadata, and later
        /// accesses reuse _ListMswToParameter.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> ListMswToParameter
        {
            get => _ListMswToParameter ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToParameter>));
        }

        /// <summary>
        /// Creates the List&lt;MswToParameter&gt; description used when no runtime type info is
        /// supplied, and tags the result with this context.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> Create_ListMswToParameter(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToParameter>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToParameter>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToParameter>(),
                    SerializeHandler = ListMswToParameterSerializeHandler
                };

                // Registers MswToParameter as the item type, so array items are read with that
                // type's metadata.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToParameter>, global::MswToParameter>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Serializes the list in order through MswToParameterSerializeHandler. For example, an
        /// empty list gives [] and a null list gives null.
        /// </summary>
        private void ListMswToParameterSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::MswToParameter>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                MswToParameterSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached accessor for the List&lt;MswToRoutine&gt; metadata, filled on first use from
        /// Options.GetTypeInfo.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> ListMswToRoutine
        {
            get => _ListMswToRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToRoutine>));
        }

        /// <summary>
        /// Builds or adopts the List&lt;MswToRoutine&gt; metadata, following the same steps as the
        /// other list types in this class.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> Create_ListMswToRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToRoutine>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToRoutine>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToRoutine>(),
                    SerializeHandler = ListMswToRoutineSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToRoutine>, global::MswToRoutine>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes the routines as an array, using MswToRoutineSerializeHandler for each item. A
        /// null list short-circuits to the null literal before any bracket is written.
        /// </summary>
        private void ListMswToRoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::MswToRoutine>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                MswToRoutineSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached accessor for List&lt;SubRoutine&gt; metadata, stored in _ListSubRoutine after the
        /// first lookup.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> ListSubRoutine
        {
            get => _ListSubRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::SubRoutine>));
        }

        /// <summary>
        /// Produces the List&lt;SubRoutine&gt; metadata, either from the helper or from the
        /// collection description below.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> Create_ListSubRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::SubRoutine>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::SubRoutine>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::SubRoutine>(),
                    SerializeHandler = ListSubRoutineSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::SubRoutine>, global::SubRoutine>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes each SubRoutine through SubRoutineSerializeHandler inside one JSON array, or
        /// writes null for a null list.
        /// </summary>
        private void ListSubRoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::SubRoutine>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                SubRoutineSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached accessor for the list of Torronix.ApciPlus.Tea2Plus.Entities.NodeName values,
        /// held in _ListNodeName after the first lookup.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> ListNodeName
        {
            get => _ListNodeName ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>));
        }

        /// <summary>
        /// Builds or adopts metadata for a list of NodeName entities; the element type comes from
        /// the Tea2Plus entities namespace rather than the global one.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> Create_ListNodeName(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(),
                    SerializeHandler = ListNodeNameSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>, global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Emits the NodeName list as an array whose items are written by NodeNameSerializeHandler,
        /// or null when the list is null.
        /// </summary>
        private void ListNodeNameSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                NodeNameSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached accessor for List&lt;string&gt; metadata, filled on first access.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> ListString
        {
            get => _ListString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<string>));
        }

        /// <summary>
        /// Same construction as the other lists, but the element type is string, so no element
        /// handler of this class is needed.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> Create_ListString(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<string>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<string>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<string>(),
                    SerializeHandler = ListStringSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<string>, string>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Unlike the other list writers, this one writes each item directly with the writer's
        /// string method instead of calling a per-type handler.
        /// </summary>
        private void ListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<string>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each string is escaped and quoted. A null element comes out as the JSON null
                // literal, so a list holding "a" and null is written as ["a",null].
                writer.WriteStringValue(value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached accessor for the Tuple&lt;byte[], byte[]&gt; metadata, stored in
        /// _TupleByteArrayByteArray after the first lookup.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> TupleByteArrayByteArray
        {
            get => _TupleByteArrayByteArray ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>>)Options.GetTypeInfo(typeof(global::System.Tuple<byte[], byte[]>));
        }

        /// <summary>
        /// Builds object metadata for the byte-array pair. Because the tuple is immutable, reading
        /// it must go through its two-argument constructor rather than through property setters.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> Create_TupleByteArrayByteArray(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Tuple<byte[], byte[]>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> jsonTypeInfo))
            {
                // ObjectCreator is null because Tuple<byte[], byte[]> has no parameterless
                // constructor. Deserialization instead calls the parameterized creator, casting
                // args[0] and args[1], whose order comes from the Position values in
                // TupleByteArrayByteArrayCtorParamInit. The property and constructor-parameter
                // initializers are supplied as delegates, and the lambda for properties ignores
                // its argument and uses the captured options.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::System.Tuple<byte[], byte[]>> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::System.Tuple<byte[], byte[]>((byte[])args[0], (byte[])args[1]),
                    PropertyMetadataInitializer = _ => TupleByteArrayByteArrayPropInit(options),
                    ConstructorParameterMetadataInitializer = TupleByteArrayByteArrayCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]{typeof(byte[]), typeof(byte[])}, null),
                    SerializeHandler = TupleByteArrayByteArraySerializeHandler
                };

                // CreateObjectInfo, unlike the list metadata, treats the tuple as a JSON object
                // with named members.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::System.Tuple<byte[], byte[]>>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes the tuple's two members, Item1 and Item2, as read-only byte[] properties. The
        /// getters cast the boxed object back to the tuple, and the null setters mean values can
        /// only arrive through the constructor.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TupleByteArrayByteArrayPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Exactly two slots, one for each tuple item; index 0 holds Item1 and index 1 holds
            // Item2.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // No converter is given here, so the byte[] property falls back to whatever converter
            // the options resolve for byte arrays.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte[]>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::System.Tuple<byte[], byte[]>),
                Converter = null,
                Getter = static obj => ((global::System.Tuple<byte[], byte[]>)obj).Item1,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Item1",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetProperty("Item1", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), null)
            };
            // CreatePropertyInfo turns the plain values into the property metadata the serializer
            // uses for Item1.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte[]>(options, info0);

            // Mirrors info0 for the second item; only the getter, the names and the reflection
            // lookup differ.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte[]>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::System.Tuple<byte[], byte[]>),
                Converter = null,
                Getter = static obj => ((global::System.Tuple<byte[], byte[]>)obj).Item2,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Item2",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetProperty("Item2", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Stores Item2's metadata in the second slot, completing the array that
            // PropertyMetadataInitializer returns.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte[]>(options, info1);

            return properties;
        }
        /// <summary>
        /// Writes the pair as an object with two Base64 string members, named by PropName_Item1 and
        /// PropName_Item2, or as null when the tuple itself is null.
        /// </summary>
        private void TupleByteArrayByteArraySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Tuple<byte[], byte[]>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The object is opened only after the null check, so a null tuple never leaves a
            // half-written object behind.
            writer.WriteStartObject();
            // Bytes are Base64 encoded. For example, the bytes 0x01, 0x02 become "AQI=". A null
            // array converts to an empty span, so it is written as an empty Base64 string rather
            // than as null.
            writer.WriteBase64String(PropName_Item1, value.Item1);
            // The same encoding applies to the second array, written after the first so the member
            // order stays Item1 then Item2.
            writer.WriteBase64String(PropName_Item2, value.Item2);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Describes the tuple constructor's parameters so the reader can feed JSON members into
        /// it. item1 and item2 line up with the properties Item1 and Item2 because System.Text.Json
        /// matches constructor parameters to properties without regard to case. Position gives each
        /// value's index in the args array used by the creator delegate.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] TupleByteArrayByteArrayCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new ()
            {
                // Neither parameter declares a default value, and IsNullable is true for both, so
                // a null array is an acceptable argument for either slot.
                Name = "item1",
                ParameterType = typeof(byte[]),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = true,
            },
            new ()
            {
                Name = "item2",
                ParameterType = typeof(byte[]),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = true,
            }
        };

        /// <summary>
        /// Cached accessor for AccessModeType metadata, filled on first access from
        /// Options.GetTypeInfo.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> AccessModeType
        {
            get => _AccessModeType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType));
        }

        /// <summary>
        /// Builds value metadata for the AccessModeType enum around a string enum converter. The
        /// helper's type info still takes precedence when it returns one.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> Create_AccessModeType(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Here the generic type argument is inferred from the out variable, unlike the
            // explicit form used for the lists.
            if (!TryGetTypeInfoForRuntimeCustomConverter(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> jsonTypeInfo))
            {
                // JsonStringEnumConverter<AccessModeType> writes and reads the enum by member
                // name, which matches UseStringEnumConverter on the class. ExpandConverter adapts
                // that converter for this type and these options before it is used.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>(), options, isElementableConverter: true);
                // CreateValueInfo wraps the converter as a plain value type with no property list,
                // since the enum is written as one JSON string.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>(options, converter);
            }

            // As with every other type info here, the result is tagged with this context before it
            // is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
