/*
 * Supplies System.Text.Json serialization metadata for MainSoftware and the primitive, nullable,
 * enum, list and dictionary types handled alongside it, as one part of a partial
 * JsonSerializerContext. Each type has a public property that fetches its JsonTypeInfo through
 * Options.GetTypeInfo and keeps it in a private field after the first read. A private Create_
 * method builds that info from given options: a converter returned by
 * TryGetTypeInfoForRuntimeCustomConverter takes precedence, otherwise a built-in value, nullable,
 * list or dictionary description is made. Collection infos with a SerializeHandler write JSON
 * directly by nesting calls into per-element handlers, and each Create_ method stamps its result
 * with this context as originating resolver.
 */
#pragma warning disable CS0618 // Type or member is obsolete
#nullable disable annotations // Nullable annotations are not relevant to format-only filters
namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(MainSoftware))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Cache for the bool type info; stays null until the Boolean property is first read, then
        /// holds whatever Options.GetTypeInfo returned.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> _Boolean;

        /// <summary>
        /// Every cached property below follows this pattern, so changing the options after a
        /// property has been read does not refresh the value already stored in its field.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Boolean
        {
            // The ??= only does the lookup while the field is null; two threads reading first at
            // the same moment can both look up, and either result ends up stored. The cast assumes
            // the resolver returns a JsonTypeInfo<bool> for typeof(bool), and throws
            // InvalidCastException otherwise.
            get => _Boolean ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));
        }

        /// <summary>
        /// Builds the bool info for the options passed in rather than this context's own Options,
        /// so the same method can serve any options object that uses this context as its resolver.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result means a converter found at runtime supplied the info, and the built-in
            // path below is skipped entirely; either way the stamping after the if still runs.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo))
            {
                // CreateValueInfo wraps a single converter with no property metadata, so bool
                // reads and writes the JSON literals true and false only.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }
            // OriginatingResolver records that this context produced the info, so the library can
            // associate it with the resolver that created it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<bool>> _NullableBoolean;

        /// <summary>
        /// Same caching as Boolean but for bool?; its info is a separate object, so reading this
        /// property does not fill the Boolean cache.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<bool>> NullableBoolean
        {
            get => _NullableBoolean ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<bool>>)Options.GetTypeInfo(typeof(global::System.Nullable<bool>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<bool>> Create_NullableBoolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Nullable<bool>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<bool>> jsonTypeInfo))
            {
                // GetNullableConverter wraps the bool converter found for these options: a JSON
                // null token reads as a null bool? and a null value writes null, while any other
                // token is passed to the inner converter, so true reads as true.
                global::System.Text.Json.Serialization.JsonConverter<global::System.Nullable<bool>> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<bool>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Nullable<bool>>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> _Byte;

        /// <summary>
        /// Cached byte info; the byte converter accepts whole numbers 0 to 255, so a JSON value of
        /// 300 or -1 fails to read rather than wrapping around.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Byte
        {
            get => _Byte ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte>)Options.GetTypeInfo(typeof(byte));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Create_Byte(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Same fallback order as bool: a runtime converter first, then the built-in
            // ByteConverter.
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<byte>> _NullableByte;

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<byte>> NullableByte
        {
            get => _NullableByte ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<byte>>)Options.GetTypeInfo(typeof(global::System.Nullable<byte>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<byte>> Create_NullableByte(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Nullable byte uses the same wrapper as bool?: null maps to null, and 42 is handed to
            // the byte converter and read as 42.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Nullable<byte>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<byte>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter<global::System.Nullable<byte>> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<byte>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Nullable<byte>>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte[]> _ByteArray;

        /// <summary>
        /// Cached byte[] info, kept apart from the byte info so arrays are not treated as lists of
        /// numbers.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte[]> ByteArray
        {
            get => _ByteArray ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte[]>)Options.GetTypeInfo(typeof(byte[]));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte[]> Create_ByteArray(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte[]>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte[]> jsonTypeInfo))
            {
                // ByteArrayConverter writes the array as one Base64 string rather than a JSON
                // array of numbers; the three bytes 1, 2, 3 become "AQID", and reading "AQID"
                // yields those three bytes again.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte[]>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteArrayConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> _Single;

        /// <summary>
        /// Cached float info, looked up from Options the same way as the other primitive
        /// properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Single
        {
            get => _Single ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float>)Options.GetTypeInfo(typeof(float));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Create_Single(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> jsonTypeInfo))
            {
                // With default number handling the float converter throws on NaN or infinity when
                // writing, because JSON numbers cannot express them; the options would have to
                // allow named floating-point literals for these values to pass.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.SingleConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<float>> _NullableSingle;

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<float>> NullableSingle
        {
            get => _NullableSingle ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<float>>)Options.GetTypeInfo(typeof(global::System.Nullable<float>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<float>> Create_NullableSingle(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Nullable<float>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<float>> jsonTypeInfo))
            {
                // The nullable float wrapper adds only null handling, so the NaN and infinity
                // rules of the inner float converter still apply to non-null values.
                global::System.Text.Json.Serialization.JsonConverter<global::System.Nullable<float>> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<float>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Nullable<float>>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>> _DictionaryByteTupleByteArrayByteArray;

        /// <summary>
        /// Cached info for a dictionary keyed by byte whose values are pairs of byte arrays.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>> DictionaryByteTupleByteArrayByteArray
        {
            get => _DictionaryByteTupleByteArrayByteArray ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>> Create_DictionaryByteTupleByteArrayByteArray(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>> jsonTypeInfo))
            {
                // ObjectCreator supplies the empty dictionary that deserialization fills entry by
                // entry; no SerializeHandler is set here, so writing always goes through the
                // library's dictionary converter instead of a handwritten fast path.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>(),
                };
                // JSON object property names are strings, so the byte keys are written and read as
                // numeric text: key 7 becomes the property name "7", and reading "7" parses back
                // to the byte 7.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>, byte, global::System.Tuple<byte[], byte[]>>(options, objectInfo);
                // A null NumberHandling means this info sets no rule of its own, and the options'
                // number handling applies instead.
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>> _DictionaryStringListString;

        /// <summary>
        /// Cached info for a map from strings to lists of strings.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>> DictionaryStringListString
        {
            get => _DictionaryStringListString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>> Create_DictionaryStringListString(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>(),
                    SerializeHandler = DictionaryStringListStringSerializeHandler,
                };
                // CreateDictionaryInfo takes the key and value types separately so deserialization
                // can read each property name as a string key and each value as a List<string>.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>, string, global::System.Collections.Generic.List<string>>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the dictionary straight to the writer: a null dictionary becomes JSON null,
        /// otherwise one object with a property per entry in the dictionary's own enumeration
        /// order.
        /// </summary>
        private void DictionaryStringListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>> value)
        {
            if (value == null)
            {
                // Returning right after the null literal keeps the writer from opening an object
                // for a missing dictionary.
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // Each key becomes one property name, so an entry "a" with values x and y produces a
            // property named "a" whose value ListStringSerializeHandler writes; an empty
            // dictionary produces {}.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                // The list handler is called for every value, including null lists, so how a null
                // value appears in the output depends entirely on that handler.
                this.ListStringSerializeHandler(writer, entry.Value);
            }
            writer.WriteEndObject();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>> _ListDTCImplementationInfoFlag;

        /// <summary>
        /// Cached info for a list of DTCImplementationInfoFlag items, fetched through Options on
        /// first read.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>> ListDTCImplementationInfoFlag
        {
            get => _ListDTCImplementationInfoFlag ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCImplementationInfoFlag>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>> Create_ListDTCImplementationInfoFlag(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCImplementationInfoFlag>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCImplementationInfoFlag>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCImplementationInfoFlag>(),
                    SerializeHandler = ListDTCImplementationInfoFlagSerializeHandler,
                };
                // CreateListInfo describes the collection by element type, so reading a JSON array
                // adds each element to the list made by ObjectCreator.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCImplementationInfoFlag>, DTCImplementationInfoFlag>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a JSON array by index over value.Count: a list of two items produces [, two
        /// element writes, then ], and an empty list produces [].
        /// </summary>
        private void ListDTCImplementationInfoFlagSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCImplementationInfoFlag> value)
        {
            if (value == null)
            {
                // A null list becomes the null literal and no brackets are written.
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Elements are delegated one at a time to the per-item handler, so how each flag
                // looks in JSON is decided there, not here.
                this.DTCImplementationInfoFlagSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>> _ListDTCImplementationInfoRootCause;

        /// <summary>
        /// Cached info for the root-cause list, following the same pattern as the flag list.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>> ListDTCImplementationInfoRootCause
        {
            get => _ListDTCImplementationInfoRootCause ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCImplementationInfoRootCause>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>> Create_ListDTCImplementationInfoRootCause(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCImplementationInfoRootCause>(),
                    SerializeHandler = ListDTCImplementationInfoRootCauseSerializeHandler,
                };
                // Built the same way as the flag list, with DTCImplementationInfoRootCause as the
                // element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCImplementationInfoRootCause>, DTCImplementationInfoRootCause>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Same array writing as the flag list: null gives null, otherwise brackets around one
        /// DTCImplementationInfoRootCauseSerializeHandler call per element, in index order.
        /// </summary>
        private void ListDTCImplementationInfoRootCauseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCImplementationInfoRootCause> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                this.DTCImplementationInfoRootCauseSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>> _ListDTCImplementationInfoSymptom;

        /// <summary>
        /// Cached info for the symptom list, with the same null-until-read caching.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>> ListDTCImplementationInfoSymptom
        {
            get => _ListDTCImplementationInfoSymptom ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCImplementationInfoSymptom>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>> Create_ListDTCImplementationInfoSymptom(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<DTCImplementationInfoSymptom>(),
                    SerializeHandler = ListDTCImplementationInfoSymptomSerializeHandler,
                };
                // Built the same way as the other lists, with DTCImplementationInfoSymptom as the
                // element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<DTCImplementationInfoSymptom>, DTCImplementationInfoSymptom>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Null gives JSON null; otherwise each element, in index order, goes to
        /// DTCImplementationInfoSymptomSerializeHandler between [ and ].
        /// </summary>
        private void ListDTCImplementationInfoSymptomSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<DTCImplementationInfoSymptom> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                this.DTCImplementationInfoSymptomSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>> _ListDTCImplementationInfoText;

        /// <summary>
        /// Same lazy lookup for the list of DTCImplementationInfoText items; the first read asks
        /// Options for the type info and the field keeps it after that.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>> ListDTCImplementationInfoText
        {
            get => _ListDTCImplementationInfoText ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<DTCImplementationInfoText>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<DTCImplementationInfoText>));
        }

        /// <summary>
        /// Cache slots for the remaining collection, entity, enum and primitive type infos, one per
        /// type and of the same kind as the fields above: each stays null until a value is assigned
        /// to it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<ExecutionStatus>> _ListExecutionStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<FcToDtc>> _ListFcToDtc;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<MswToFailureComponent>> _ListMswToFailureComponent;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<MswToParameter>> _ListMswToParameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<MswToRoutine>> _ListMswToRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<SubRoutine>> _ListSubRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> _ListNodeName;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> _ListString;
        /// <summary>
        /// The tuple slot is separate from the dictionary info that uses tuples as values, so the
        /// tuple can also be described on its own.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> _TupleByteArrayByteArray;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> _AccessModeType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType> _ParameterAccessType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<DTCImplementationInfoFlag> _DTCImplementationInfoFlag;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<DTCImplementationInfoRootCause> _DTCImplementationInfoRootCause;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<DTCImplementationInfoSymptom> _DTCImplementationInfoSymptom;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<DTCImplementationInfoText> _DTCImplementationInfoText;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<ExecutionStatus> _ExecutionStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<FailureComponent> _FailureComponent;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<FcToDtc> _FcToDtc;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<HashAlgorithm> _HashAlgorithm;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<KeyTypeAlgorithm> _KeyTypeAlgorithm;
        /// <summary>
        /// Slot for the info of MainSoftware, the root type registered by the attributes on this
        /// class.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<MainSoftware> _MainSoftware;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<MswToFailureComponent> _MswToFailureComponent;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<MswToParameter> _MswToParameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<MswToRoutine> _MswToRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Parameter> _Parameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<PartNumber> _PartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Routine> _Routine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<SubRoutine> _SubRoutine;
        /// <summary>
        /// The enum slots belong to types whose values are written as names, because of
        /// UseStringEnumConverter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> _ModuleType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName> _NodeName;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags> _PolicyFlags;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags> _PresentationFlags;
        /// <summary>
        /// Each numeric type has two slots, one for the plain type and one for its nullable form,
        /// matching the split used for bool, byte and float above.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> _Int32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<int>> _NullableInt32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> _Int64;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<long>> _NullableInt64;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> _String;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<uint> _UInt32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<uint>> _NullableUInt32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<ushort> _UInt16;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<ushort>> _NullableUInt16;

        /// <summary>
        /// Combining Instance, Public and NonPublic makes a reflection lookup with these flags
        /// match instance members of any accessibility while leaving static members out.
        /// </summary>
        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags = global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic;
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
