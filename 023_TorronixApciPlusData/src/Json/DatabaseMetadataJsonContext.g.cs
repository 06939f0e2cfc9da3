#nullable disable annotations

namespace Torronix.ApciPlus.Data.Json
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.DayOfWeek))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.DateTimeKind))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Data.DatabaseMetadata))]
    internal partial class DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> _Boolean;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> _NullableBoolean;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> _Byte;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> _Double;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> _Single;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> _NullableSingle;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>> _DictionaryInt32GenericItemStorage;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>> _DictionaryStringParameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>> _DictionaryStringPartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>> _DictionaryStringRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>> _DictionaryStringSovdTextStorage;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Assembly>> _ListAssembly;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Database.DatabaseStatus>> _ListDatabaseStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.DiagnosticObjectGroup>> _ListDiagnosticObjectGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCFieldIdentifier>> _ListDTCFieldIdentifier;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCFlagIdentifier>> _ListDTCFlagIdentifier;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCImplementationInfoText>> _ListDTCImplementationInfoText;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCStatusFlag>> _ListDTCStatusFlag;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.SubElement.Enum>> _ListEnum;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.EnumValue>> _ListEnumValue;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.ExecutionStatus>> _ListExecutionStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.SubElement.FailureComponent>> _ListFailureComponent;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.SubElement.FailureTypeByte>> _ListFailureTypeByte;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.SubElement.Formula>> _ListFormula;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Hardware>> _ListHardware;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.MeasurementSystem>> _ListMeasurementSystem;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.MeasurementSystemToUnit>> _ListMeasurementSystemToUnit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.NodeNameFamily>> _ListNodeNameFamily;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.NodeNameType>> _ListNodeNameType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.PhysicalDimension>> _ListPhysicalDimension;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.SubRoutine>> _ListSubRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Unit>> _ListUnit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Database.UpdateInfo>> _ListUpdateInfo;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> _ListString;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> _DateTime;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeKind> _DateTimeKind;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DayOfWeek> _DayOfWeek;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> _AccessModeType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Assembly> _Assembly;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata> _DatabaseMetadata;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Database.DatabaseStatus> _DatabaseStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.DiagnosticObjectGroup> _DiagnosticObjectGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCFieldIdentifier> _DTCFieldIdentifier;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCFlagIdentifier> _DTCFlagIdentifier;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCImplementationInfoText> _DTCImplementationInfoText;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.DTCs.DTCStatusFlag> _DTCStatusFlag;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.Enum> _Enum;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.EnumValue> _EnumValue;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.ExecutionStatus> _ExecutionStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.FailureComponent> _FailureComponent;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.FailureTypeByte> _FailureTypeByte;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.Formula> _Formula;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage> _GenericItemStorage;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Hardware> _Hardware;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Authentication.HashAlgorithm> _HashAlgorithm;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Authentication.KeyTypeAlgorithm> _KeyTypeAlgorithm;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.MeasurementSystem> _MeasurementSystem;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.MeasurementSystemToUnit> _MeasurementSystemToUnit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.NodeNameFamily> _NodeNameFamily;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.NodeNameType> _NodeNameType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Parameter> _Parameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.PartNumber> _PartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.PhysicalDimension> _PhysicalDimension;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Routine> _Routine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage> _SovdTextStorage;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.SubRoutine> _SubRoutine;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Unit> _Unit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Entities.Database.UpdateInfo> _UpdateInfo;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> _ModuleType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags> _PolicyFlags;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags> _PresentationFlags;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> _Int32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> _String;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<uint> _UInt32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<ulong> _UInt64;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<ushort> _UInt16;

        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags =
            global::System.Reflection.BindingFlags.Instance |
            global::System.Reflection.BindingFlags.Public |
            global::System.Reflection.BindingFlags.NonPublic;

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Boolean
        {
            get => _Boolean ?? (_Boolean = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> NullableBoolean
        {
            get => _NullableBoolean ?? (_NullableBoolean = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?>)Options.GetTypeInfo(typeof(bool?)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> Create_NullableBoolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool?>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<bool>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Byte
        {
            get => _Byte ?? (_Byte = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte>)Options.GetTypeInfo(typeof(byte)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Create_Byte(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Double
        {
            get => _Double ?? (_Double = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double>)Options.GetTypeInfo(typeof(double)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Create_Double(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<double>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Single
        {
            get => _Single ?? (_Single = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float>)Options.GetTypeInfo(typeof(float)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Create_Single(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.SingleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> NullableSingle
        {
            get => _NullableSingle ?? (_NullableSingle = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?>)Options.GetTypeInfo(typeof(float?)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> Create_NullableSingle(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<float?>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<float>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>> DictionaryInt32GenericItemStorage
        {
            get => _DictionaryInt32GenericItemStorage ?? (_DictionaryInt32GenericItemStorage = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>> Create_DictionaryInt32GenericItemStorage(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>> collectionInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>(),
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>, int, global::Torronix.ApciPlus.Data.Entities.SubElement.GenericItemStorage>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>> DictionaryStringParameter
        {
            get => _DictionaryStringParameter ?? (_DictionaryStringParameter = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>> Create_DictionaryStringParameter(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>> collectionInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>(),
                    SerializeHandler = DictionaryStringParameterSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter>, string, global::Torronix.ApciPlus.Data.Entities.Parameter>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringParameterSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Parameter> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.Entities.Parameter> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                ParameterSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>> DictionaryStringPartNumber
        {
            get => _DictionaryStringPartNumber ?? (_DictionaryStringPartNumber = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>> Create_DictionaryStringPartNumber(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>> collectionInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>(),
                    SerializeHandler = DictionaryStringPartNumberSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber>, string, global::Torronix.ApciPlus.Data.Entities.PartNumber>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringPartNumberSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.PartNumber> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.Entities.PartNumber> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                PartNumberSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>> DictionaryStringRoutine
        {
            get => _DictionaryStringRoutine ?? (_DictionaryStringRoutine = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>> Create_DictionaryStringRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>> collectionInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>(),
                    SerializeHandler = DictionaryStringRoutineSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine>, string, global::Torronix.ApciPlus.Data.Entities.Routine>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringRoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.Routine> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.Entities.Routine> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                RoutineSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>> DictionaryStringSovdTextStorage
        {
            get => _DictionaryStringSovdTextStorage ?? (_DictionaryStringSovdTextStorage = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>> Create_DictionaryStringSovdTextStorage(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>> jsonTypeInfo;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>>(options, out jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>> collectionInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>(),
                    SerializeHandler = DictionaryStringSovdTextStorageSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>, string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringSovdTextStorageSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.Entities.SubElement.SovdTextStorage> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                SovdTextStorageSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Assembly>> ListAssembly
        {
            get => _ListAssembly ?? (_ListAssembly = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Assembly>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Entities.Assembly>)));
        }
    }
}
