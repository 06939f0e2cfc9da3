#nullable enable

namespace Torronix.ApciPlus.Data.Json
{
    using global::Torronix.ApciPlus.Architecture.Entities;
    using global::Torronix.ApciPlus.Architecture.ValueRecord;
    using global::Torronix.ApciPlus.Tea2Plus.Entities;
    using global::System;
    using global::System.Buffers;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        public JsonTypeInfo<uint?> NullableUInt32
        {
            get => _NullableUInt32 ??= (JsonTypeInfo<uint?>)Options.GetTypeInfo(typeof(uint?));
        }

        private JsonTypeInfo<uint?> Create_NullableUInt32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<uint?>(options, out JsonTypeInfo<uint?> jsonTypeInfo))
            {
                JsonConverter<uint?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<uint>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<uint?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<ushort> UInt16
        {
            get => _UInt16 ??= (JsonTypeInfo<ushort>)Options.GetTypeInfo(typeof(ushort));
        }

        private JsonTypeInfo<ushort> Create_UInt16(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ushort>(options, out JsonTypeInfo<ushort> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ushort>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.UInt16Converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<ushort?> NullableUInt16
        {
            get => _NullableUInt16 ??= (JsonTypeInfo<ushort?>)Options.GetTypeInfo(typeof(ushort?));
        }

        private JsonTypeInfo<ushort?> Create_NullableUInt16(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ushort?>(options, out JsonTypeInfo<ushort?> jsonTypeInfo))
            {
                JsonConverter<ushort?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<ushort>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ushort?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        protected override JsonSerializerOptions GeneratedSerializerOptions { get; } = s_defaultOptions;

        public MainSoftwareJsonContext() : base(null)
        {
        }

        public MainSoftwareJsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            jsonTypeInfo = null!;
            return false;
        }

        private static JsonConverter? GetRuntimeConverterForType(Type type, JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        private static JsonConverter ExpandConverter(Type type, JsonConverter converter, JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new InvalidOperationException(string.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
            }

            if (converter is JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options)!;
                if (converter is null || converter is JsonConverterFactory)
                {
                    throw new InvalidOperationException(string.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                }
            }

            return converter;
        }

        /// <inheritdoc/>
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            Options.TryGetTypeInfo(type, out JsonTypeInfo? typeInfo);
            return typeInfo;
        }

        JsonTypeInfo? IJsonTypeInfoResolver.GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            if (type == typeof(bool))
            {
                return Create_Boolean(options);
            }

            if (type == typeof(bool?))
            {
                return Create_NullableBoolean(options);
            }

            if (type == typeof(byte))
            {
                return Create_Byte(options);
            }

            if (type == typeof(byte?))
            {
                return Create_NullableByte(options);
            }

            if (type == typeof(byte[]))
            {
                return Create_ByteArray(options);
            }

            if (type == typeof(float))
            {
                return Create_Single(options);
            }

            if (type == typeof(float?))
            {
                return Create_NullableSingle(options);
            }

            if (type == typeof(global::System.Collections.Generic.Dictionary<byte, global::System.Tuple<byte[], byte[]>>))
            {
                return Create_DictionaryByteTupleByteArrayByteArray(options);
            }

            if (type == typeof(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>))
            {
                return Create_DictionaryStringListString(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<DTCImplementationInfoFlag>))
            {
                return Create_ListDTCImplementationInfoFlag(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<DTCImplementationInfoRootCause>))
            {
                return Create_ListDTCImplementationInfoRootCause(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<DTCImplementationInfoSymptom>))
            {
                return Create_ListDTCImplementationInfoSymptom(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<DTCImplementationInfoText>))
            {
                return Create_ListDTCImplementationInfoText(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<ExecutionStatus>))
            {
                return Create_ListExecutionStatus(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<FcToDtc>))
            {
                return Create_ListFcToDtc(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<MswToFailureComponent>))
            {
                return Create_ListMswToFailureComponent(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<MswToParameter>))
            {
                return Create_ListMswToParameter(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<MswToRoutine>))
            {
                return Create_ListMswToRoutine(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<SubRoutine>))
            {
                return Create_ListSubRoutine(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>))
            {
                return Create_ListNodeName(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<string>))
            {
                return Create_ListString(options);
            }

            if (type == typeof(global::System.Tuple<byte[], byte[]>))
            {
                return Create_TupleByteArrayByteArray(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType))
            {
                return Create_AccessModeType(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType))
            {
                return Create_ParameterAccessType(options);
            }

            if (type == typeof(DTCImplementationInfoFlag))
            {
                return Create_DTCImplementationInfoFlag(options);
            }

            if (type == typeof(DTCImplementationInfoRootCause))
            {
                return Create_DTCImplementationInfoRootCause(options);
            }

            if (type == typeof(DTCImplementationInfoSymptom))
            {
                return Create_DTCImplementationInfoSymptom(options);
            }

            if (type == typeof(DTCImplementationInfoText))
            {
                return Create_DTCImplementationInfoText(options);
            }

            if (type == typeof(ExecutionStatus))
            {
                return Create_ExecutionStatus(options);
            }

            if (type == typeof(FailureComponent))
            {
                return Create_FailureComponent(options);
            }

            if (type == typeof(FcToDtc))
            {
                return Create_FcToDtc(options);
            }

            if (type == typeof(HashAlgorithm))
            {
                return Create_HashAlgorithm(options);
            }

            if (type == typeof(KeyTypeAlgorithm))
            {
                return Create_KeyTypeAlgorithm(options);
            }

            if (type == typeof(MainSoftware))
            {
                return Create_MainSoftware(options);
            }

            if (type == typeof(MswToFailureComponent))
            {
                return Create_MswToFailureComponent(options);
            }

            if (type == typeof(MswToParameter))
            {
                return Create_MswToParameter(options);
            }

            if (type == typeof(MswToRoutine))
            {
                return Create_MswToRoutine(options);
            }

            if (type == typeof(Parameter))
            {
                return Create_Parameter(options);
            }

            if (type == typeof(PartNumber))
            {
                return Create_PartNumber(options);
            }

            if (type == typeof(Routine))
            {
                return Create_Routine(options);
            }

            if (type == typeof(SubRoutine))
            {
                return Create_SubRoutine(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))
            {
                return Create_ModuleType(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName))
            {
                return Create_NodeName(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))
            {
                return Create_PolicyFlags(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))
            {
                return Create_PresentationFlags(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(int?))
            {
                return Create_NullableInt32(options);
            }

            if (type == typeof(long))
            {
                return Create_Int64(options);
            }

            if (type == typeof(long?))
            {
                return Create_NullableInt64(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            if (type == typeof(uint))
            {
                return Create_UInt32(options);
            }

            if (type == typeof(uint?))
            {
                return Create_NullableUInt32(options);
            }

            if (type == typeof(ushort))
            {
                return Create_UInt16(options);
            }

            if (type == typeof(ushort?))
            {
                return Create_NullableUInt16(options);
            }

            return null;
        }
    }
}
