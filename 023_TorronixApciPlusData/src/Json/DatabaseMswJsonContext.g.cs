namespace Torronix.ApciPlus.Data.Json
{
    using global::Torronix.ApciPlus.Architecture.Entities;

    internal partial class DatabaseMswJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>> Create_ListDTCImplementationInfoSymptom(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>(),
                    SerializeHandler = ListDTCImplementationInfoSymptomSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>, global::DTCImplementationInfoSymptom>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

        private void ListDTCImplementationInfoSymptomSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::DTCImplementationInfoSymptom>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                DTCImplementationInfoSymptomSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> ListDTCImplementationInfoText
        {
            get => _ListDTCImplementationInfoText ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::DTCImplementationInfoText>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> Create_ListDTCImplementationInfoText(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::DTCImplementationInfoText>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::DTCImplementationInfoText>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::DTCImplementationInfoText>(),
                    SerializeHandler = ListDTCImplementationInfoTextSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::DTCImplementationInfoText>, global::DTCImplementationInfoText>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

        private void ListDTCImplementationInfoTextSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::DTCImplementationInfoText>? value)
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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> ListExecutionStatus
        {
            get => _ListExecutionStatus ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ExecutionStatus>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> Create_ListExecutionStatus(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ExecutionStatus>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ExecutionStatus>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ExecutionStatus>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ExecutionStatus>(),
                    SerializeHandler = ListExecutionStatusSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ExecutionStatus>, global::ExecutionStatus>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> ListFcToDtc
        {
            get => _ListFcToDtc ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::FcToDtc>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> Create_ListFcToDtc(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::FcToDtc>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::FcToDtc>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::FcToDtc>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::FcToDtc>(),
                    SerializeHandler = ListFcToDtcSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::FcToDtc>, global::FcToDtc>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
                FcToDtcSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> ListMswToFailureComponent
        {
            get => _ListMswToFailureComponent ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToFailureComponent>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> Create_ListMswToFailureComponent(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToFailureComponent>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToFailureComponent>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToFailureComponent>(),
                    SerializeHandler = ListMswToFailureComponentSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToFailureComponent>, global::MswToFailureComponent>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> ListMswToParameter
        {
            get => _ListMswToParameter ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToParameter>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> Create_ListMswToParameter(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToParameter>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToParameter>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToParameter>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToParameter>(),
                    SerializeHandler = ListMswToParameterSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToParameter>, global::MswToParameter>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> ListMswToRoutine
        {
            get => _ListMswToRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::MswToRoutine>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> Create_ListMswToRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::MswToRoutine>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::MswToRoutine>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::MswToRoutine>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::MswToRoutine>(),
                    SerializeHandler = ListMswToRoutineSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::MswToRoutine>, global::MswToRoutine>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> ListSubRoutine
        {
            get => _ListSubRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::SubRoutine>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> Create_ListSubRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::SubRoutine>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::SubRoutine>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::SubRoutine>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::SubRoutine>(),
                    SerializeHandler = ListSubRoutineSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::SubRoutine>, global::SubRoutine>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> ListNodeName
        {
            get => _ListNodeName ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> Create_ListNodeName(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(),
                    SerializeHandler = ListNodeNameSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>, global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> ListString
        {
            get => _ListString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<string>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> Create_ListString(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<string>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<string>> collectionInfo = new()
                {
                    
                    ObjectCreator = static () => new global::System.Collections.Generic.List<string>(),
                    SerializeHandler = ListStringSerializeHandler,
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<string>, string>(options, collectionInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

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
                {
                    writer.WriteStringValue(value[i]);
                }
            }
            writer.WriteEndArray();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> TupleByteArrayByteArray
        {
            get => _TupleByteArrayByteArray ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>>)Options.GetTypeInfo(typeof(global::System.Tuple<byte[], byte[]>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> Create_TupleByteArrayByteArray(global::System.Text.Json.JsonSerializerOptions options)
        {
             global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Tuple<byte[], byte[]>> info;
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Tuple<byte[], byte[]>>(options, out info))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::System.Tuple<byte[], byte[]>> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::System.Tuple<byte[], byte[]>((byte[])args[0], (byte[])args[1]),
                    PropertyMetadataInitializer = _ => TupleByteArrayByteArrayPropInit(options),
                    ConstructorParameterMetadataInitializer = TupleByteArrayByteArrayCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, new global::System.Type[]{typeof(byte[]), typeof(byte[])}, modifiers: null),
                    SerializeHandler = TupleByteArrayByteArraySerializeHandler
                };

                info = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::System.Tuple<byte[], byte[]>>(options, objectInfo);
                info.NumberHandling = default;
            }
            info.OriginatingResolver = this;
            return info;
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TupleByteArrayByteArrayPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte[]> item1Info = new()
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
                AttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetProperty("Item1", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, item1Info);

            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte[]> item2Info = new()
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
                AttributeProviderFactory = static () => typeof(global::System.Tuple<byte[], byte[]>).GetProperty("Item2", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, item2Info);

            return properties;
        }
    }
}
