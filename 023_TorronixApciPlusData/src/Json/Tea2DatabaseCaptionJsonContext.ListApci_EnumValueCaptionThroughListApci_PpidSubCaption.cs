#pragma warning disable CS8618
#nullable enable
namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption))]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    internal partial class Tea2DatabaseCaptionJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Typed metadata for List&lt;Apci_EnumValueCaption&gt;, meant to be passed to
        /// JsonSerializer overloads that take a JsonTypeInfo&lt;T&gt; so that list serializes
        /// through this context.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>> ListApci_EnumValueCaption
        {
            // The ??= makes only the first read call Options.GetTypeInfo, which resolves the list
            // type through the options' resolver. Later reads return the instance cached in the
            // backing field. The cast is needed because GetTypeInfo returns the non-generic
            // JsonTypeInfo.
            get => _ListApci_EnumValueCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>));
        }

        /// <summary>
        /// Builds metadata for the options instance it is given rather than for the Options
        /// property, so the result matches whichever options asked for it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>> Create_ListApci_EnumValueCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the options hold a custom converter for List<Apci_EnumValueCaption>, the helper
            // returns metadata built on that converter and the whole generated collection setup in
            // the block is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>> jsonTypeInfo))
            {
                // The values object bundles the delegates the library needs to treat this type as
                // a collection: how to create it and how to write it quickly.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>>()
                {
                    // The lambda is static, so it captures nothing. Deserialization calls it to
                    // get a fresh list, then adds each element it reads.
                    ObjectCreator = static () =>
                    {
                        // A new empty list each time, so two reads never share a list instance.
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_EnumValueCaptionSerializeHandler
                };
                // CreateListInfo takes both the collection type and the element type, so element
                // metadata for Apci_EnumValueCaption is resolved separately when the list is read
                // or written.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption>(options, collectionInfo);
                // Null leaves no per-type number-handling override, so the options' own
                // NumberHandling setting applies to this list.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs on both branches, so metadata from a runtime converter is also marked as
            // produced by this context.
            jsonTypeInfo.OriginatingResolver = this;
            // The caller, normally the resolver path behind the property above, receives the
            // finished metadata.
            return jsonTypeInfo;
        }

        /// <summary>
        /// Fast-path writer: it writes the list straight to the Utf8JsonWriter and the library can
        /// call it in place of the list converter.
        /// </summary>
        private void ListApci_EnumValueCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValueCaption> value)
        {
            // A null list becomes the JSON literal null rather than an empty array. For example, a
            // null property value serializes as null, not [].
            if (value == null)
            {
                writer.WriteNullValue();
                // Returning here keeps the array brackets from being written after the null.
                return;
            }

            // The writer puts in commas between elements itself, so the loop writes only the
            // values.
            writer.WriteStartArray();
            // Indexes up to Count instead of using foreach, so there is no enumerator and no
            // version check. A list of 3 items makes three calls, with i running 0, 1 and 2.
            for (int i = 0; i < value.Count; i++)
            {
                // Each element goes to the element type's own handler. How a null element is
                // written is up to that handler.
                Apci_EnumValueCaptionSerializeHandler(writer, value[i]);
            }

            // Closes the array. An empty list yields exactly [] because the loop body never runs.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Cached typed metadata for List&lt;Apci_FmiCaption&gt;, fetched through Options the same
        /// lazy way as the other list properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>> ListApci_FmiCaption
        {
            // First access resolves and stores the metadata. A second access finds the field set
            // and skips GetTypeInfo entirely.
            get => _ListApci_FmiCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>));
        }

        /// <summary>
        /// Metadata factory for List&lt;Apci_FmiCaption&gt;, keyed to the options passed in.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>> Create_ListApci_FmiCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter registered in the options for this list type takes priority over the
            // generated collection setup.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>>()
                {
                    // Supplies an empty List<Apci_FmiCaption> for the deserializer to fill element
                    // by element.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_FmiCaptionSerializeHandler
                };
                // Wraps the delegates into list metadata whose element type is Apci_FmiCaption.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>(options, collectionInfo);
                // No per-type override, so numbers inside this list follow the options'
                // NumberHandling.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source of the metadata on every path.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a List&lt;Apci_FmiCaption&gt; as a JSON array, or null when the list itself is
        /// null.
        /// </summary>
        private void ListApci_FmiCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption> value)
        {
            // A null list stops here after one null token, so no brackets appear.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the array before any element is written. The writer requires each start to be
            // matched by an end.
            writer.WriteStartArray();
            // For a list of 2 items the loop runs twice, and the output has the shape
            // [item0,item1].
            for (int i = 0; i < value.Count; i++)
            {
                // Each entry is written by the Apci_FmiCaption handler in this class, in list
                // order.
                Apci_FmiCaptionSerializeHandler(writer, value[i]);
            }

            // Every non-null path ends here, so the array is always closed.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Lazily cached typed metadata for List&lt;Apci_GroupCaption&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>> ListApci_GroupCaption
        {
            // Resolution goes through Options, so a custom converter configured there is reflected
            // in what this property returns.
            get => _ListApci_GroupCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>));
        }

        /// <summary>
        /// Creates the List&lt;Apci_GroupCaption&gt; metadata that the lazy property above ends up
        /// returning.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>> Create_ListApci_GroupCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The runtime-converter check comes first. If it succeeds, jsonTypeInfo is already
            // assigned and only the resolver stamp below runs.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>>()
                {
                    // Creation delegate for deserialization: it returns an empty list each time it
                    // is invoked.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_GroupCaptionSerializeHandler
                };
                // List metadata for Apci_GroupCaption elements, built from the creator and the
                // fast-path writer.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>(options, collectionInfo);
                // Number handling is left unset here and falls back to the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks the metadata as coming from this context whichever branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;Apci_GroupCaption&gt; used as the collection's
        /// SerializeHandler.
        /// </summary>
        private void ListApci_GroupCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption> value)
        {
            // Null input writes null and returns at once.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // A list of 4 groups produces a start token, four element values and an end token.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Element output comes entirely from the Apci_GroupCaption handler. This loop adds
                // no property names, because array entries have none.
                Apci_GroupCaptionSerializeHandler(writer, value[i]);
            }

            // Ends the array opened above.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Typed metadata for List&lt;Apci_ParameterCodeCaption&gt;, computed once per context
        /// instance and then reused.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>> ListApci_ParameterCodeCaption
        {
            // The cached field is filled on first read from Options.GetTypeInfo.
            get => _ListApci_ParameterCodeCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>));
        }

        /// <summary>
        /// Builds List&lt;Apci_ParameterCodeCaption&gt; metadata for the given options.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>> Create_ListApci_ParameterCodeCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime custom converter for this list type, if the options have one, replaces the
            // generated metadata.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>>()
                {
                    // Gives the reader an empty List<Apci_ParameterCodeCaption> to append into.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_ParameterCodeCaptionSerializeHandler
                };
                // Pairs the list type with Apci_ParameterCodeCaption as its element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>(options, collectionInfo);
                // Defers number handling to the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Sets this context as the originating resolver before returning.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes List&lt;Apci_ParameterCodeCaption&gt; as an array through the element handler.
        /// </summary>
        private void ListApci_ParameterCodeCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption> value)
        {
            // A null list serializes as null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Starts the JSON array. Elements follow in index order.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Index 0 is written first, so the JSON order matches the list order.
                Apci_ParameterCodeCaptionSerializeHandler(writer, value[i]);
            }

            // Closes the array. Zero elements give [].
            writer.WriteEndArray();
        }
        /// <summary>
        /// Lazily cached typed metadata for List&lt;Apci_ParameterCodeDescription&gt;, the only
        /// description list in this group.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>> ListApci_ParameterCodeDescription
        {
            // First read stores the cast result of Options.GetTypeInfo. Later reads reuse it.
            get => _ListApci_ParameterCodeDescription ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>));
        }

        /// <summary>
        /// Metadata factory for List&lt;Apci_ParameterCodeDescription&gt;.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>> Create_ListApci_ParameterCodeDescription(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Prefers metadata from a custom converter registered in the options over the
            // generated collection path.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>>()
                {
                    // Empty-list factory used when a JSON array is read into this type.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>();
                    }
                    ,
                    SerializeHandler = ListApci_ParameterCodeDescriptionSerializeHandler
                };
                // Creates list metadata with Apci_ParameterCodeDescription as the element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>(options, collectionInfo);
                // No type-level number handling, so the options' setting governs.
                jsonTypeInfo.NumberHandling = null;
            }

            // The context is recorded as the resolver that produced the metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Fast-path array writer for List&lt;Apci_ParameterCodeDescription&gt;.
        /// </summary>
        private void ListApci_ParameterCodeDescriptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription> value)
        {
            // Null writes a JSON null and no array.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Array start. The writer adds separators between the values that follow.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Delegates each description to its element handler.
                Apci_ParameterCodeDescriptionSerializeHandler(writer, value[i]);
            }

            // Ends the array after the last element.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Typed metadata for List&lt;Apci_PartNumberCaption&gt;, resolved lazily through Options.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>> ListApci_PartNumberCaption
        {
            // The first call resolves and caches the metadata. Later calls return the stored
            // instance.
            get => _ListApci_PartNumberCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>));
        }

        /// <summary>
        /// Builds List&lt;Apci_PartNumberCaption&gt; metadata for the supplied options.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>> Create_ListApci_PartNumberCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options supply a converter for this list type, that converter's metadata is
            // used instead of the block below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>>()
                {
                    // Static creator of an empty List<Apci_PartNumberCaption> for reading.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_PartNumberCaptionSerializeHandler
                };
                // List metadata whose elements are Apci_PartNumberCaption.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>(options, collectionInfo);
                // Number handling comes from the options, not from this type.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamps this context on the result on both paths.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes List&lt;Apci_PartNumberCaption&gt; as a JSON array, or null for a null list.
        /// </summary>
        private void ListApci_PartNumberCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption> value)
        {
            // Null list: one null token and an early return.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Begins the array. For 5 part numbers, five element values follow.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each part-number caption is written by its own handler in list order.
                Apci_PartNumberCaptionSerializeHandler(writer, value[i]);
            }

            // Closes the array.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Lazily cached typed metadata for List&lt;Apci_PidCaption&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>> ListApci_PidCaption
        {
            // Options.GetTypeInfo is called only while the backing field is still null.
            get => _ListApci_PidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>));
        }

        /// <summary>
        /// Factory for List&lt;Apci_PidCaption&gt; metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>> Create_ListApci_PidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A custom converter for the list type in the options short-circuits the generated
            // setup.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>>()
                {
                    // Returns a new empty List<Apci_PidCaption> for deserialization.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_PidCaptionSerializeHandler
                };
                // List metadata with Apci_PidCaption elements.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>(options, collectionInfo);
                // Falls back to the options for number handling.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the origin of the metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;Apci_PidCaption&gt;.
        /// </summary>
        private void ListApci_PidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption> value)
        {
            // A null list is written as null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the array for the elements written below.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Writes each Apci_PidCaption in index order through its handler.
                Apci_PidCaptionSerializeHandler(writer, value[i]);
            }

            // Closes the array. An empty list yields [].
            writer.WriteEndArray();
        }
        /// <summary>
        /// Typed metadata for List&lt;Apci_PidSubCaption&gt;, cached after first use.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>> ListApci_PidSubCaption
        {
            // Lazy lookup through Options, stored so later reads skip the resolver.
            get => _ListApci_PidSubCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>));
        }

        /// <summary>
        /// Builds List&lt;Apci_PidSubCaption&gt; metadata for the given options.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>> Create_ListApci_PidSubCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Uses converter-based metadata when the options register one for this list type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>>()
                {
                    // Creates the empty list that deserialized Apci_PidSubCaption elements are
                    // added to.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_PidSubCaptionSerializeHandler
                };
                // Collection metadata pairing the list with its Apci_PidSubCaption element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>(options, collectionInfo);
                // Number handling is inherited from the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the resolver on every path.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes List&lt;Apci_PidSubCaption&gt; as an array, or null.
        /// </summary>
        private void ListApci_PidSubCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption> value)
        {
            // A null list gives a JSON null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Array start. A two-element list produces [a,b].
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each sub-caption is written by its element handler.
                Apci_PidSubCaptionSerializeHandler(writer, value[i]);
            }

            // Ends the array.
            writer.WriteEndArray();
        }
        /// <summary>
        /// Typed metadata for List&lt;Apci_PpidCaption&gt;, resolved once and cached.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>> ListApci_PpidCaption
        {
            // The backing field is set on first access from Options.GetTypeInfo.
            get => _ListApci_PpidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>));
        }

        /// <summary>
        /// Factory for List&lt;Apci_PpidCaption&gt; metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>> Create_ListApci_PpidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime converter in the options for this list type wins over the generated
            // collection metadata.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>>()
                {
                    // Empty List<Apci_PpidCaption> for the deserializer to populate.
                    ObjectCreator = static () =>
                    {
                        return new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>();
                    }
                    ,
                    SerializeHandler = ListApci_PpidCaptionSerializeHandler
                };
                // List metadata with Apci_PpidCaption elements.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption>(options, collectionInfo);
                // Uses the options' number handling.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamps this context on the metadata before returning it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;Apci_PpidCaption&gt;.
        /// </summary>
        private void ListApci_PpidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidCaption> value)
        {
            // Null list is written as the JSON literal null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the array. Three captions yield three values between the brackets.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each caption is written in list order through its handler.
                Apci_PpidCaptionSerializeHandler(writer, value[i]);
            }

            // Closes the array, so an empty list comes out as [].
            writer.WriteEndArray();
        }
        /// <summary>
        /// Typed metadata for List&lt;Apci_PpidSubCaption&gt;, exposed the same lazy way as the
        /// other lists.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidSubCaption>> ListApci_PpidSubCaption
        {
            // The first read fetches the metadata from Options and caches it. Later reads return
            // the cached instance.
            get => _ListApci_PpidSubCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidSubCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidSubCaption>));
        }

    }
}
