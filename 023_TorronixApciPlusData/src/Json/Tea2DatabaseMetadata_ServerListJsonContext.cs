/*
 * Supplies System.Text.Json metadata and direct array writers for List<T> of several Apci wrapper
 * types, so these lists can be serialized and deserialized through this serializer context. Each
 * public property lazily asks the context's Options for the list's JsonTypeInfo and keeps it in a
 * backing field, so later reads reuse one instance. Each Create_ method builds that metadata for a
 * given options instance. When TryGetTypeInfoForRuntimeCustomConverter yields metadata, that
 * result is used; otherwise the list is described with an empty-list creator and a writer. The
 * list writers emit a JSON array and hand every element to the matching per-element handler of
 * this context. The warnings listed here are switched off for the file and restored after the
 * namespace.
 */
#pragma warning disable 8019, 162, 219

namespace Torronix.ApciPlus.Data.Json
{
    using global::Torronix.ApciPlus.Data.ApciWrapper;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;
    using TO = global::System.Text.Json.JsonSerializerOptions;

    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Metadata for List&lt;Apci_PID&gt;, read from Options on first use and cached; it can be
        /// passed to the JsonSerializer overloads that take a JsonTypeInfo&lt;T&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>> ListApci_PID
        {
            // ??= calls Options.GetTypeInfo only while the field is null. The result is cast to
            // the generic JsonTypeInfo<T>, which matches because it was requested for that exact
            // type. If two threads read the property for the first time together, both may call
            // GetTypeInfo, and the later assignment is the one kept.
            get => _ListApci_PID ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>));
        }

        /// <summary>
        /// Builds list metadata against the options passed in, not the context's own Options
        /// property. Both branches end at the same tagging step, so the returned info is marked
        /// with this context either way.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>> Create_ListApci_PID(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the runtime custom converter lookup succeeds, its metadata is kept as it is and
            // the list description below is skipped. In that case neither ObjectCreator nor the
            // list writer is attached.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>> jsonTypeInfo))
            {
                // Tells the library how to handle the list. ObjectCreator gives deserialization a
                // fresh list to add elements to. SerializeHandler is a direct writer the
                // serializer can call instead of its converter-based path.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>>
                {
                    // The static lambda captures neither this nor locals, so one delegate serves
                    // every call. Each call returns a new empty List, so separately deserialized
                    // results never share storage.
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>(),
                    SerializeHandler = ListApci_PIDSerializeHandler
                };

                // CreateListInfo pairs the collection type with its element type Apci_PID. Element
                // metadata comes from the same options, so reading or writing the elements depends
                // on those options also resolving Apci_PID.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>(options, collectionInfo);
                // Null means there is no per-type JsonNumberHandling override, so the
                // NumberHandling setting on the options applies to this list.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both paths so the library can tell which resolver produced this metadata,
            // including when it came from the custom-converter lookup.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the list straight to the Utf8JsonWriter in list order. For example, a list of
        /// three items produces an opening bracket, three element writes and a closing bracket. An
        /// empty list skips the loop and produces [].
        /// </summary>
        private void ListApci_PIDSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>? value)
        {
            // A null list is written as the literal null rather than as an empty array, so null
            // and empty lists stay distinct in the output.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The array is opened before the first element and closed only after the loop, so
            // every element written by the element handler lands inside it.
            writer.WriteStartArray();
            // The index-based loop reads Count on each pass and visits elements from index 0
            // upward without allocating an enumerator.
            for (int i = 0; i < value.Count; i++)
            {
                // Every element, null or not, is passed to the per-element handler, which alone
                // decides how that element is written.
                Apci_PIDSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata for List&lt;Apci_PPID&gt;, fetched lazily from Options and cached in its field
        /// like the other list properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>> ListApci_PPID
        {
            // Once the cast result is stored, later reads skip GetTypeInfo entirely. A second read
            // therefore returns the same instance unless the field is reset to null.
            get => _ListApci_PPID ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>));
        }

        /// <summary>
        /// Cached List&lt;Apci_MIDCaption&gt; metadata, resolved through the context's Options on
        /// first access.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>> ListApci_MIDCaption
        {
            // The field stays null until the first read. After that, the cached JsonTypeInfo<T> is
            // returned without asking Options again.
            get => _ListApci_MIDCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>));
        }

        /// <summary>
        /// Creates metadata for List&lt;Apci_MIDCaption&gt; using the supplied options. The
        /// converter check comes first, so a matching converter takes priority over the list
        /// description built here.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>> Create_ListApci_MIDCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result leaves jsonTypeInfo as the converter-based metadata, and the code goes
            // straight to tagging it with this context.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>> jsonTypeInfo))
            {
                // ObjectCreator is used when reading JSON into a new list. SerializeHandler is the
                // direct writer for this list type defined just below.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>(),
                    SerializeHandler = ListApci_MIDCaptionSerializeHandler
                };

                // Apci_MIDCaption is named as the element type, so element reads and writes go
                // through the metadata the options hold for that type.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>(options, collectionInfo);
                // Leaves number handling unset at the type level, so the options' setting governs
                // numbers inside this list.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks the metadata as coming from this context whichever branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes JSON null for a null list; otherwise it writes an array whose entries appear in
        /// the same order as the list.
        /// </summary>
        private void ListApci_MIDCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>? value)
        {
            // The null check must come before any use of Count; without it, a null list would
            // throw instead of writing null.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the array once; each element write that follows lands inside it until
            // WriteEndArray.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Delegates each Apci_MIDCaption to its own handler; this method only supplies the
                // array brackets and the order.
                Apci_MIDCaptionSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Lazily cached metadata for List&lt;Apci_Mid&gt;, fetched from Options with the same
        /// pattern as the other list properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>> ListApci_Mid
        {
            // The lookup is keyed by the closed generic list type. Because the field is assigned
            // by ??=, only the first successful read performs the lookup.
            get => _ListApci_Mid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>));
        }

        /// <summary>
        /// Builds List&lt;Apci_Mid&gt; metadata for the given options, preferring converter-based
        /// metadata when the lookup supplies it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>> Create_ListApci_Mid(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When no runtime converter applies, the block below builds ordinary list metadata
            // instead.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>> jsonTypeInfo))
            {
                // A new empty List<Apci_Mid> per deserialization, plus a writer for the direct
                // serialization path.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>(),
                    SerializeHandler = ListApci_MidSerializeHandler
                };

                // Combines the collection description with the options, so the result follows
                // their settings and their resolution of Apci_Mid.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>(options, collectionInfo);
                // Null defers number handling to the options rather than fixing it for this list.
                jsonTypeInfo.NumberHandling = null;
            }

            // Tagging happens after the if block, so converter-based metadata is tagged as well.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Produces either null or a JSON array of Apci_Mid entries. For example, a list of two
        /// items gives an opening bracket, two element writes and a closing bracket.
        /// </summary>
        private void ListApci_MidSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>? value)
        {
            // Handles the null list up front so the array code below only ever sees an existing
            // list.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // Walks indices 0 to Count minus 1; with Count 0, nothing is written between the
            // brackets.
            for (int i = 0; i < value.Count; i++)
            {
                Apci_MidSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached metadata for List&lt;Apci_MeasurementLocaleUnit&gt;; the first read resolves it
        /// through Options, and later reads return the field.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>> ListApci_MeasurementLocaleUnit
        {
            // Options.GetTypeInfo is called with the exact list type, so the cast to the generic
            // form matches the requested type.
            get => _ListApci_MeasurementLocaleUnit ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>));
        }

        /// <summary>
        /// Produces List&lt;Apci_MeasurementLocaleUnit&gt; metadata for the supplied options and
        /// tags it with this context before returning.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>> Create_ListApci_MeasurementLocaleUnit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Converter-based metadata, if found, replaces the whole list description built in the
            // block below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>> jsonTypeInfo))
            {
                // Supplies an empty-list factory for reading and a direct writer for this list
                // type.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>(),
                    SerializeHandler = ListApci_MeasurementLocaleUnitSerializeHandler
                };

                // Apci_MeasurementLocaleUnit is the element type whose metadata the options must
                // supply when elements are read or written.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>(options, collectionInfo);
                // No type-level number handling is set, so the options' choice is used.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches so that converter metadata is also tied to this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the list as a JSON array in index order, or as null when the list itself is null.
        /// </summary>
        private void ListApci_MeasurementLocaleUnitSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Everything written between the opening and closing calls becomes an entry of this
            // array.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each Apci_MeasurementLocaleUnit element is written by its own handler in turn.
                Apci_MeasurementLocaleUnitSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Lazily resolved and cached metadata for List&lt;Apci_MeasurementLocale&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>> ListApci_MeasurementLocale
        {
            // Reads after the first return the stored instance without another call to Options.
            get => _ListApci_MeasurementLocale ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>));
        }

        /// <summary>
        /// Builds List&lt;Apci_MeasurementLocale&gt; metadata for the given options, using
        /// converter metadata instead when the lookup succeeds.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>> Create_ListApci_MeasurementLocale(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>> jsonTypeInfo))
            {
                // ObjectCreator returns a fresh list for each deserialization, and
                // SerializeHandler points at the array writer below.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>(),
                    SerializeHandler = ListApci_MeasurementLocaleSerializeHandler
                };

                // Element metadata for Apci_MeasurementLocale comes from the same options the list
                // is built with.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// A null list becomes JSON null. Any other list becomes an array, and an empty list gives
        /// [].
        /// </summary>
        private void ListApci_MeasurementLocaleSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // The list supplies the order and the brackets, while each element's shape comes
                // from its own handler.
                Apci_MeasurementLocaleSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached List&lt;Apci_ParameterGroup&gt; metadata, fetched through Options on first
        /// access.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>> ListApci_ParameterGroup
        {
            get => _ListApci_ParameterGroup ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>));
        }

        /// <summary>
        /// Creates List&lt;Apci_ParameterGroup&gt; metadata for the supplied options. The converter
        /// lookup runs first and wins when it succeeds.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>> Create_ListApci_ParameterGroup(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>> jsonTypeInfo))
            {
                // Describes construction with a new empty list and writing with the list handler
                // below.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>(),
                    SerializeHandler = ListApci_ParameterGroupSerializeHandler
                };

                // Pairs the list type with Apci_ParameterGroup, so the elements are resolved
                // through the same options.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Tags the resulting metadata with this context on both branches.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Emits null or an array holding one entry per Apci_ParameterGroup, in list order.
        /// </summary>
        private void ListApci_ParameterGroupSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each element is handed to its own handler; a list of four items leads to four
                // calls between the brackets.
                Apci_ParameterGroupSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached metadata for List&lt;Apci_ParameterCode&gt;, resolved through Options on the
        /// first read only.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> ListApci_ParameterCode
        {
            get => _ListApci_ParameterCode ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>));
        }

        /// <summary>
        /// Builds metadata for List&lt;Apci_ParameterCode&gt;; a successful runtime converter
        /// lookup bypasses the list description.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> Create_ListApci_ParameterCode(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> jsonTypeInfo))
            {
                // Factory and writer for this list type; the factory returns an empty list that
                // deserialization then fills.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>(),
                    SerializeHandler = ListApci_ParameterCodeSerializeHandler
                };

                // Element type Apci_ParameterCode is resolved through the same options as the
                // list.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>(options, collectionInfo);
                // Number handling is taken from the options, not fixed per type.
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes JSON null for a null list and an array otherwise, keeping the list's order.
        /// </summary>
        private void ListApci_ParameterCodeSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Element output is wholly up to the Apci_ParameterCode handler; this method only
                // adds the brackets.
                Apci_ParameterCodeSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached List&lt;Apci_PartNumber&gt; metadata, fetched from Options on first use.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> ListApci_PartNumber
        {
            get => _ListApci_PartNumber ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>));
        }

        /// <summary>
        /// Creates List&lt;Apci_PartNumber&gt; metadata for the supplied options, preferring
        /// converter-based metadata when one applies.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> Create_ListApci_PartNumber(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> jsonTypeInfo))
            {
                // An empty-list creator for reading and the direct writer below for output.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(),
                    SerializeHandler = ListApci_PartNumberSerializeHandler
                };

                // The list's elements are resolved as Apci_PartNumber through the given options.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Tagged with this context on either path before returning.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Null gives JSON null; otherwise an array with one Apci_PartNumber entry per index, and
        /// an empty list gives [].
        /// </summary>
        private void ListApci_PartNumberSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Index order from 0 upward fixes the order of entries in the written array.
                Apci_PartNumberSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cached List&lt;Apci_Language&gt; metadata, resolved on the first read through Options.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>> ListApci_Language
        {
            get => _ListApci_Language ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>));
        }

        /// <summary>
        /// Builds List&lt;Apci_Language&gt; metadata for the given options. When the converter
        /// lookup succeeds, its result is kept and only the tagging step runs.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>> Create_ListApci_Language(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>> jsonTypeInfo))
            {
                // A new list per deserialization, plus the array writer defined below for
                // serialization.
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>(),
                    SerializeHandler = ListApci_LanguageSerializeHandler
                };

                // Apci_Language elements are resolved through the same options that build the
                // list.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks the metadata as originating from this context for both branches.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes null for a null list; otherwise it writes an array of Apci_Language entries in
        /// list order.
        /// </summary>
        private void ListApci_LanguageSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each language element is written by its own handler. With Count 0 the loop never
                // runs and the output is [].
                Apci_LanguageSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }
    }
}
#pragma warning restore 8019, 162, 219
