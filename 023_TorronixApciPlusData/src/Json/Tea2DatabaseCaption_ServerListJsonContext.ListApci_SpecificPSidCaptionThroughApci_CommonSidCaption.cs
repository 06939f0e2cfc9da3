/*
 * Supplies System.Text.Json metadata and write routines for caption lists and caption objects in
 * the ApciWrapper namespace. Each public property fetches its JsonTypeInfo once through
 * Options.GetTypeInfo and keeps it in a backing field. Each Create_ method builds the metadata
 * behind that lookup. It first defers to any custom converter registered on the options. Otherwise
 * it builds list or object metadata with a creator for deserialization and a handler that writes
 * JSON directly. List handlers wrap an array around per-element calls to the element type's
 * handler, so a list's output depends on the element handler it calls.
 */
#pragma warning disable

namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>))]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    internal partial class Tea2DatabaseCaption_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds metadata for List&lt;Apci_SpecificPSidCaption&gt;. A runtime converter found in
        /// the options takes priority, and the list metadata below is then never built. In that
        /// case the converter-backed info is returned as is, apart from the resolver tag.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>> Create_ListApci_SpecificPSidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // TryGetTypeInfoForRuntimeCustomConverter returns true when the options carry a
            // converter for this exact type. Only the false branch builds metadata from scratch.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>> jsonTypeInfo))
            {
                // ObjectCreator supplies the empty list that deserialized elements are added to.
                // SerializeHandler is the direct-write routine declared below.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>(),
                    SerializeHandler = ListApci_SpecificPSidCaptionSerializeHandler
                };

                // CreateListInfo takes the list type and its element type, so element metadata is
                // resolved separately through the same options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>(options, objectInfo);
                // A null NumberHandling sets no per-type override, so number handling falls back
                // to whatever the options specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // Tags the info with this context as its source. This runs on both branches, including
            // when a custom converter supplied the info.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a List&lt;Apci_SpecificPSidCaption&gt; as a JSON array, with each element written
        /// by Apci_SpecificPSidCaptionSerializeHandler.
        /// </summary>
        private void ListApci_SpecificPSidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>? value)
        {
            // A null list becomes the JSON literal null rather than an empty array, so null and
            // empty stay distinct in the output.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // Elements are written in index order. A list of zero items yields [] and a list of
            // two yields an array holding two element outputs.
            for (int i = 0; i < value.Count; i++)
            {
                Apci_SpecificPSidCaptionSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata for List&lt;Apci_SpecificSidCaption&gt;, created on first read and cached in
        /// _ListApci_SpecificSidCaption.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>> ListApci_SpecificSidCaption
        {
            // The ??= makes later reads return the cached instance without asking Options again.
            // The cast is needed because GetTypeInfo returns the non-generic JsonTypeInfo.
            get => _ListApci_SpecificSidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>));
        }

        /// <summary>
        /// Same pattern as the other list builders: a custom converter is checked first, then list
        /// metadata is built with a fresh-list creator and the direct-write handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>> Create_ListApci_SpecificSidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options hold a converter for List<Apci_SpecificSidCaption>, its info is used
            // and the block below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>(),
                    SerializeHandler = ListApci_SpecificSidCaptionSerializeHandler
                };

                // The second type argument names the element type, whose metadata the library
                // resolves on its own.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the resolver that produced the info, whichever branch supplied
            // it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Emits the list as a JSON array, delegating each element to
        /// Apci_SpecificSidCaptionSerializeHandler. The array's content is therefore whatever that
        /// routine writes per item.
        /// </summary>
        private void ListApci_SpecificSidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificSidCaption>? value)
        {
            // Null input produces JSON null, and no array brackets are written.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // The loop runs from 0 to Count - 1, so an empty list writes just the opening and
            // closing brackets.
            for (int i = 0; i < value.Count; i++)
            {
                Apci_SpecificSidCaptionSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Lazily obtained metadata for List&lt;Apci_UnitCaption&gt;, stored in
        /// _ListApci_UnitCaption after the first access.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>> ListApci_UnitCaption
        {
            // Only the first read goes through Options.GetTypeInfo. Every later read returns the
            // stored instance.
            get => _ListApci_UnitCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>));
        }

        /// <summary>
        /// Builds List&lt;Apci_UnitCaption&gt; metadata unless a runtime converter in the options
        /// already covers the type.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>> Create_ListApci_UnitCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result here means a registered converter handles the list, and no creator or
            // handler is set up.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>> jsonTypeInfo))
            {
                // The creator gives deserialization a new empty list to fill. The handler is the
                // array writer declared just below.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>(),
                    SerializeHandler = ListApci_UnitCaptionSerializeHandler
                };

                // Element handling for Apci_UnitCaption comes from that type's own metadata,
                // looked up through the same options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Both paths record this context as the originating resolver before returning.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Serializes a List&lt;Apci_UnitCaption&gt; as a JSON array, calling
        /// Apci_UnitCaptionSerializeHandler once per element.
        /// </summary>
        private void ListApci_UnitCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitCaption>? value)
        {
            // A null list is written as null, not [].
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // Items are written in list order. With three items the array gets three entries in
            // the same sequence.
            for (int i = 0; i < value.Count; i++)
            {
                Apci_UnitCaptionSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata for List&lt;Tea2DatabaseCaption_Server&gt;, the list type named in the
        /// class-level JsonSerializable attribute. It is cached in _ListTea2DatabaseCaption_Server.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>> ListTea2DatabaseCaption_Server
        {
            // The first access resolves the info through Options and caches it, so repeated reads
            // return the same object.
            get => _ListTea2DatabaseCaption_Server ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>));
        }

        /// <summary>
        /// Builds metadata for the server caption list. A custom converter on the options wins when
        /// present.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>> Create_ListTea2DatabaseCaption_Server(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The fallback branch runs only when no runtime converter is registered for this list
            // type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>> jsonTypeInfo))
            {
                // The list is created empty for deserialization, and serialization uses the array
                // writer below.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>(),
                    SerializeHandler = ListTea2DatabaseCaption_ServerSerializeHandler
                };

                // The list info pairs the container type with Tea2DatabaseCaption_Server as its
                // element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>, global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The resolver tag is set on either branch, so the info always points back to this
            // context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes the server caption list as a JSON array, passing each element to
        /// Tea2DatabaseCaption_ServerSerializeHandler in index order.
        /// </summary>
        private void ListTea2DatabaseCaption_ServerSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption_Server>? value)
        {
            // Null yields the JSON null literal and the method returns without opening an array.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // An empty list produces [], and each element adds one entry in order.
            for (int i = 0; i < value.Count; i++)
            {
                Tea2DatabaseCaption_ServerSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata for single Apci_CommonPSidCaption objects, resolved on first use and cached in
        /// _Apci_CommonPSidCaption.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption> Apci_CommonPSidCaption
        {
            // Later reads skip Options.GetTypeInfo once the field holds a value.
            get => _Apci_CommonPSidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption));
        }

        /// <summary>
        /// Builds object metadata for Apci_CommonPSidCaption. Deserialization constructs the object
        /// with its parameterless constructor and then fills it through property setters, because
        /// no parameterized creator is given. Property metadata is supplied lazily by
        /// Apci_CommonPSidCaptionPropInit.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption> Create_Apci_CommonPSidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime converter registered for Apci_CommonPSidCaption replaces all the object
            // metadata built below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption> jsonTypeInfo))
            {
                // PropertyMetadataInitializer captures options so the property array is built only
                // when the library requests it. ConstructorAttributeProviderFactory looks up the
                // parameterless instance constructor, public or not, by reflection.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_CommonPSidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_CommonPSidCaptionSerializeHandler
                };

                // CreateObjectInfo combines the creator, the lazy property list and the
                // direct-write handler into one JsonTypeInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption>(options, objectInfo);
                // Null leaves number handling to the options, with no type-level override.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source of the info on both branches.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns the three serializable members of Apci_CommonPSidCaption in a fixed order:
        /// PSidNumber (short), Language (byte) and PSidCaption (string). Each entry gets static
        /// getter and setter lambdas that cast the object, and no custom converter or ignore
        /// condition. JsonPropertyName is null, so no attribute-given JSON name applies.
        /// AttributeProviderFactory finds the property by name and type when attributes are needed.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_CommonPSidCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).PSidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).PSidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PSidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption).GetProperty("PSidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(short), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Slot 0 holds PSidNumber. The array size of 3 must match the three slots filled here.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<short>(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Slot 1 holds Language, a byte, which is read and written as a JSON number.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).PSidCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption)obj).PSidCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PSidCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption).GetProperty("PSidCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Slot 2 holds PSidCaption, the only reference-typed member of the three.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }
        /// <summary>
        /// Writes an Apci_CommonPSidCaption as a JSON object whose keys come from the PropName_
        /// fields. The keys are written in the same order as the property array: number, language,
        /// caption. For example, PSidNumber 12, Language 1 and a null PSidCaption produce 12 and 1
        /// as numbers and null for the caption, because WriteString writes a JSON null for a null
        /// string.
        /// </summary>
        private void Apci_CommonPSidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonPSidCaption? value)
        {
            // A null object is written as JSON null, and none of its members are read.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Byte and short values go through WriteNumber, so Language appears as a plain integer
            // in the range 0 to 255.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_PSidNumber, value.PSidNumber);
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteString(PropName_PSidCaption, value.PSidCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Metadata for Apci_CommonSidCaption objects, fetched from Options once and then served
        /// from _Apci_CommonSidCaption.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption> Apci_CommonSidCaption
        {
            // The cast narrows the non-generic result of GetTypeInfo to the typed JsonTypeInfo
            // that the property exposes.
            get => _Apci_CommonSidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption));
        }

        /// <summary>
        /// Builds object metadata for Apci_CommonSidCaption in the same way as the PSid variant. It
        /// uses the parameterless constructor plus setters for reading,
        /// Apci_CommonSidCaptionPropInit for the member list, and
        /// Apci_CommonSidCaptionSerializeHandler for direct writing.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption> Create_Apci_CommonSidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The object metadata is built only when no runtime converter for
            // Apci_CommonSidCaption is registered in the options.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption> jsonTypeInfo))
            {
                // The property initializer captures options and runs only when the library asks
                // for the member list. The constructor lookup by reflection serves attribute
                // discovery.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_CommonSidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_CommonSidCaptionSerializeHandler
                };

                // CreateObjectInfo turns these values into the typed JsonTypeInfo returned below.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CommonSidCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Whichever branch produced the info, it is tagged with this context before being
            // handed back.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
