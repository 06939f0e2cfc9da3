/*
 * Provides System.Text.Json type metadata for generic List collections whose element types run
 * from DatabaseMetadata through Formula, and writes those lists as JSON arrays. Each public
 * property lazily asks Options for its list's JsonTypeInfo and keeps the result in a backing
 * field, so later reads return the stored instance. Each Create_ method builds the contract for
 * the options it is given. It first lets TryGetTypeInfoForRuntimeCustomConverter supply one;
 * failing that, it describes the list with an empty-list creator and a direct array writer. It
 * then records this context as the originating resolver. Each array writer emits null for a null
 * list, or an array whose elements go, in index order, to the matching per-element handler.
 */
#pragma warning disable
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DatabaseMetadata&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseMetadata>> ListDatabaseMetadata
        {
            // Returns the stored info when the backing field is already set. Otherwise it asks
            // Options.GetTypeInfo for List<DatabaseMetadata>, casts the untyped result to the
            // generic form and assigns it, so later reads skip the lookup. The cast throws
            // InvalidCastException if the returned info describes a different type.
            get => _ListDatabaseMetadata ?? (_ListDatabaseMetadata = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseMetadata>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DatabaseMetadata>)));
        }

        /// <summary>
        /// Builds the List&lt;DatabaseMetadata&gt; contract from the options passed in rather than
        /// from Options, so the result matches whichever options object is resolving. The method
        /// stores nothing itself; only the property above caches.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseMetadata>> Create_ListDatabaseMetadata(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the helper reports true, its out value is kept as the contract and the
            // collection setup below is skipped entirely. Only a false result leads to the
            // hand-built description; the resolver stamp after the block applies on both paths.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DatabaseMetadata>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseMetadata>> jsonTypeInfo))
            {
                // ObjectCreator gives deserialization an empty List<DatabaseMetadata> to add
                // elements into. SerializeHandler points at the direct array writer below, which
                // System.Text.Json can use in place of its general list converter when serializing
                // with compatible options.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DatabaseMetadata>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DatabaseMetadata>(),
                    SerializeHandler = ListDatabaseMetadataSerializeHandler
                };

                // CreateListInfo takes both the list type and its element type, so each
                // DatabaseMetadata element is handled by the element contract resolved through the
                // same options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DatabaseMetadata>, DatabaseMetadata>(options, objectInfo);
                // Null means this contract sets no number handling of its own, so the value
                // configured on the options applies to the list.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs after either branch, so whichever info is returned names this context as the
            // resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a List&lt;DatabaseMetadata&gt; straight to the writer. For a list of three
        /// entries the output is the start bracket, then three calls to
        /// DatabaseMetadataSerializeHandler for indexes 0, 1 and 2, then the end bracket. An empty
        /// list yields [].
        /// </summary>
        private void ListDatabaseMetadataSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DatabaseMetadata> value)
        {
            // Tested before WriteStartArray so that a null list produces a single null token and
            // no brackets.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            // Count is read again on each pass and elements are taken by index, so the array order
            // in the JSON is the list order from index 0 upward.
            for (int i = 0; i < value.Count; i++)
            {
                // Every element, null ones included, is handed to the element handler, which
                // decides how to write it. The loop writes no separators; Utf8JsonWriter inserts
                // the commas between array values itself.
                DatabaseMetadataSerializeHandler(writer, value[i]);
            }

            // Closes the array opened above; the start and end calls must pair for the writer to
            // produce well-formed JSON.
            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DatabaseStatus&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseStatus>> ListDatabaseStatus
        {
            // Same lazy pattern for List<DatabaseStatus>. A null _ListDatabaseStatus triggers one
            // Options.GetTypeInfo call, and the cast result is kept for later reads.
            get => _ListDatabaseStatus ?? (_ListDatabaseStatus = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseStatus>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DatabaseStatus>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseStatus>> Create_ListDatabaseStatus(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the helper yields an info for List<DatabaseStatus>, that info is returned after
            // the resolver stamp, and no collection metadata is built here.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DatabaseStatus>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DatabaseStatus>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DatabaseStatus>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DatabaseStatus>(),
                    SerializeHandler = ListDatabaseStatusSerializeHandler
                };

                // Builds the contract for a list of DatabaseStatus, using the empty-list creator
                // and array writer set just above. The following NumberHandling null leaves number
                // handling to the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DatabaseStatus>, DatabaseStatus>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Example: a list holding two DatabaseStatus items writes [, two element writes and ]. A
        /// null list writes null and returns before any bracket.
        /// </summary>
        private void ListDatabaseStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DatabaseStatus> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each DatabaseStatus goes to its own element handler, in index order.
                DatabaseStatusSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DiagnosticObjectGroup&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DiagnosticObjectGroup>> ListDiagnosticObjectGroup
        {
            // Cached getter for the List<DiagnosticObjectGroup> contract. The field stays null
            // until the first read assigns the cast result of Options.GetTypeInfo.
            get => _ListDiagnosticObjectGroup ?? (_ListDiagnosticObjectGroup = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DiagnosticObjectGroup>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DiagnosticObjectGroup>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DiagnosticObjectGroup>> Create_ListDiagnosticObjectGroup(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result supplies the finished List<DiagnosticObjectGroup> contract, and the
            // collection values below are never created for these options.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DiagnosticObjectGroup>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DiagnosticObjectGroup>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DiagnosticObjectGroup>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DiagnosticObjectGroup>(),
                    SerializeHandler = ListDiagnosticObjectGroupSerializeHandler
                };

                // The element type argument DiagnosticObjectGroup tells the list contract which
                // element contract to pair with; the creator and writer come from objectInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DiagnosticObjectGroup>, DiagnosticObjectGroup>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;DiagnosticObjectGroup&gt;. An empty list runs the loop zero
        /// times but still emits both brackets, so the output is [] and not null.
        /// </summary>
        private void ListDiagnosticObjectGroupSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DiagnosticObjectGroup> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Writes element i through the DiagnosticObjectGroup handler; the writer places
                // commas between successive elements.
                DiagnosticObjectGroupSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DTCFieldIdentifier&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFieldIdentifier>> ListDTCFieldIdentifier
        {
            // Lazy accessor for the List<DTCFieldIdentifier> contract. After the first read, the
            // stored field is returned without consulting Options again.
            get => _ListDTCFieldIdentifier ?? (_ListDTCFieldIdentifier = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFieldIdentifier>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCFieldIdentifier>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFieldIdentifier>> Create_ListDTCFieldIdentifier(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Tries the helper first for List<DTCFieldIdentifier>; only when it reports false is
            // the list described by hand below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCFieldIdentifier>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFieldIdentifier>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCFieldIdentifier>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCFieldIdentifier>(),
                    SerializeHandler = ListDTCFieldIdentifierSerializeHandler
                };

                // Creates the list contract with DTCFieldIdentifier as the element type. The
                // empty-list creator and the array writer come from objectInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCFieldIdentifier>, DTCFieldIdentifier>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Emits one JSON value for the whole list. Null gives null. A list of one
        /// DTCFieldIdentifier gives the start bracket, one element write and the end bracket.
        /// </summary>
        private void ListDTCFieldIdentifierSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCFieldIdentifier> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Element writes happen in index order, so position in the array equals position
                // in the list.
                DTCFieldIdentifierSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DTCFlagIdentifier&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFlagIdentifier>> ListDTCFlagIdentifier
        {
            // Returns the List<DTCFlagIdentifier> contract, resolving and caching it through
            // Options on the first read only.
            get => _ListDTCFlagIdentifier ?? (_ListDTCFlagIdentifier = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFlagIdentifier>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCFlagIdentifier>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFlagIdentifier>> Create_ListDTCFlagIdentifier(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCFlagIdentifier>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCFlagIdentifier>> jsonTypeInfo))
            {
                // The static lambda captures nothing and builds a new, empty
                // List<DTCFlagIdentifier> on each call, so separately read lists never share an
                // instance.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCFlagIdentifier>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCFlagIdentifier>(),
                    SerializeHandler = ListDTCFlagIdentifierSerializeHandler
                };

                // Builds the contract for the DTCFlagIdentifier list from objectInfo.
                // NumberHandling is cleared right after so the options decide number handling.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCFlagIdentifier>, DTCFlagIdentifier>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes null for a null list; otherwise wraps the per-element output for
        /// DTCFlagIdentifier in array brackets. Two flags give [, two element writes, ].
        /// </summary>
        private void ListDTCFlagIdentifierSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCFlagIdentifier> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each flag is written by the DTCFlagIdentifier element handler, which also
                // decides what a null element looks like.
                DTCFlagIdentifierSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DTCImplementationInfoText&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>> ListDTCImplementationInfoText
        {
            // Lazily resolved List<DTCImplementationInfoText> contract; the cast result of
            // Options.GetTypeInfo is stored on the first read.
            get => _ListDTCImplementationInfoText ?? (_ListDTCImplementationInfoText = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCImplementationInfoText>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>> Create_ListDTCImplementationInfoText(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCImplementationInfoText>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>> jsonTypeInfo))
            {
                // Supplies an empty-list creator for reading and the direct array writer for
                // List<DTCImplementationInfoText> for writing.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCImplementationInfoText>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCImplementationInfoText>(),
                    SerializeHandler = ListDTCImplementationInfoTextSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>, DTCImplementationInfoText>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamping happens after the if block, so an info that came from the helper also
            // reports this context as its origin.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;DTCImplementationInfoText&gt;. Null returns early with a JSON
        /// null; an empty list still writes [].
        /// </summary>
        private void ListDTCImplementationInfoTextSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCImplementationInfoText> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                DTCImplementationInfoTextSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;DTCStatusFlag&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCStatusFlag>> ListDTCStatusFlag
        {
            // Cached getter for List<DTCStatusFlag>; the backing field is filled from
            // Options.GetTypeInfo the first time it is found null.
            get => _ListDTCStatusFlag ?? (_ListDTCStatusFlag = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCStatusFlag>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCStatusFlag>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCStatusFlag>> Create_ListDTCStatusFlag(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The helper path wins whenever it returns true; the DTCStatusFlag list metadata below
            // is built only when it returns false.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCStatusFlag>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCStatusFlag>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCStatusFlag>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCStatusFlag>(),
                    SerializeHandler = ListDTCStatusFlagSerializeHandler
                };

                // Pairs the List<DTCStatusFlag> contract with the DTCStatusFlag element contract
                // resolved through the same options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCStatusFlag>, DTCStatusFlag>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Example: three status flags produce [, element writes for indexes 0, 1 and 2, and ]. A
        /// null list writes a single null token.
        /// </summary>
        private void ListDTCStatusFlagSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCStatusFlag> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Hands each DTCStatusFlag to its element handler; this loop adds only the
                // iteration, with no separators or checks of its own.
                DTCStatusFlagSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;Enum&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Enum>> ListEnum
        {
            // Lazy accessor for List<Enum>, where Enum is whatever type that name resolves to in
            // this namespace. The first read resolves the contract through Options and stores it.
            get => _ListEnum ?? (_ListEnum = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Enum>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<Enum>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Enum>> Create_ListEnum(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Uses the helper's result for List<Enum> when it reports true, skipping the
            // collection setup below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<Enum>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Enum>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<Enum>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<Enum>(),
                    SerializeHandler = ListEnumSerializeHandler
                };

                // Element type Enum is passed explicitly so that the list contract and the element
                // contract stay matched for these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<Enum>, Enum>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a List&lt;Enum&gt; as a JSON array, or null for a null list; each element's form
        /// depends on EnumSerializeHandler.
        /// </summary>
        private void ListEnumSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<Enum> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Elements are written one by one from index 0, each through EnumSerializeHandler.
                EnumSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;EnumValue&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<EnumValue>> ListEnumValue
        {
            // Returns the cached List<EnumValue> contract, obtaining it from Options and storing
            // it when the field is still null.
            get => _ListEnumValue ?? (_ListEnumValue = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<EnumValue>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<EnumValue>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<EnumValue>> Create_ListEnumValue(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<EnumValue>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<EnumValue>> jsonTypeInfo))
            {
                // The empty-list creator serves deserialization, and ListEnumValueSerializeHandler
                // serves the direct write path.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<EnumValue>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<EnumValue>(),
                    SerializeHandler = ListEnumValueSerializeHandler
                };

                // Builds the EnumValue list contract from objectInfo. NumberHandling null
                // afterwards defers to the options' setting.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<EnumValue>, EnumValue>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Null list gives null. A list of four EnumValue items gives [, four element writes in
        /// index order, ].
        /// </summary>
        private void ListEnumValueSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<EnumValue> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each EnumValue is written by its element handler; commas between them come from
                // the writer.
                EnumValueSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;ExecutionStatus&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<ExecutionStatus>> ListExecutionStatus
        {
            // Lazily resolved List<ExecutionStatus> contract, kept in _ListExecutionStatus after
            // the first successful cast.
            get => _ListExecutionStatus ?? (_ListExecutionStatus = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<ExecutionStatus>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<ExecutionStatus>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<ExecutionStatus>> Create_ListExecutionStatus(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result from the helper returns its info for List<ExecutionStatus> unchanged,
            // apart from the resolver stamp.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<ExecutionStatus>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<ExecutionStatus>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<ExecutionStatus>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<ExecutionStatus>(),
                    SerializeHandler = ListExecutionStatusSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<ExecutionStatus>, ExecutionStatus>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Applies to both branches, tagging the ExecutionStatus list contract with this
            // context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Array writer for List&lt;ExecutionStatus&gt;. The null check runs first so that no
        /// brackets are written for a null list.
        /// </summary>
        private void ListExecutionStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<ExecutionStatus> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Writes the ExecutionStatus at index i through its element handler, keeping list
                // order in the JSON array.
                ExecutionStatusSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;FailureComponent&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureComponent>> ListFailureComponent
        {
            // Cached getter for List<FailureComponent>; Options.GetTypeInfo is consulted only
            // while the field is null.
            get => _ListFailureComponent ?? (_ListFailureComponent = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureComponent>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<FailureComponent>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureComponent>> Create_ListFailureComponent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<FailureComponent>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureComponent>> jsonTypeInfo))
            {
                // Describes the FailureComponent list: a new empty list for reading and the direct
                // writer below for serializing.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<FailureComponent>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<FailureComponent>(),
                    SerializeHandler = ListFailureComponentSerializeHandler
                };

                // Creates the list contract with FailureComponent elements. The next line leaves
                // number handling to the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<FailureComponent>, FailureComponent>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Example: an empty List&lt;FailureComponent&gt; writes [] because the loop body never
        /// runs; a null list writes null.
        /// </summary>
        private void ListFailureComponentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<FailureComponent> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Each FailureComponent is passed in index order to its element handler.
                FailureComponentSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;FailureTypeByte&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureTypeByte>> ListFailureTypeByte
        {
            // Lazy accessor for the List<FailureTypeByte> contract, resolved through Options and
            // stored on the first read.
            get => _ListFailureTypeByte ?? (_ListFailureTypeByte = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureTypeByte>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<FailureTypeByte>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureTypeByte>> Create_ListFailureTypeByte(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The helper's info for List<FailureTypeByte> is used whenever it reports true;
            // otherwise the list is described by hand.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<FailureTypeByte>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FailureTypeByte>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<FailureTypeByte>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<FailureTypeByte>(),
                    SerializeHandler = ListFailureTypeByteSerializeHandler
                };

                // Builds the FailureTypeByte list contract, pairing the creator and writer from
                // objectInfo with the element contract from the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<FailureTypeByte>, FailureTypeByte>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a List&lt;FailureTypeByte&gt;: null for null, otherwise brackets around one
        /// element write per entry, from index 0 to Count minus 1.
        /// </summary>
        private void ListFailureTypeByteSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<FailureTypeByte> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Element output, including how null entries appear, is decided by
                // FailureTypeByteSerializeHandler.
                FailureTypeByteSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source-generated JSON serialization contract for &lt;see cref="global::System.Collections.Generic.List&lt;Formula&gt;"/&gt;.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Formula>> ListFormula
        {
            // Returns the List<Formula> contract, caching the cast result of Options.GetTypeInfo
            // in _ListFormula on the first read.
            get => _ListFormula ?? (_ListFormula = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Formula>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<Formula>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Formula>> Create_ListFormula(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Uses the helper's result for List<Formula> when it reports true; a false result
            // builds the collection description below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<Formula>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<Formula>> jsonTypeInfo))
            {
                // Creation of a new empty List<Formula> supports reading, and
                // ListFormulaSerializeHandler is registered for the direct write path.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<Formula>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<Formula>(),
                    SerializeHandler = ListFormulaSerializeHandler
                };

                // Creates the list contract with Formula as the element type for the options that
                // were passed in.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<Formula>, Formula>(options, objectInfo);
                // Null leaves number handling for the Formula list to whatever the options
                // specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // As for the other lists, the returned info names this context as its originating
            // resolver on both paths.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
