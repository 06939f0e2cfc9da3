using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;
namespace Torronix.ApciPlus.Data.Json;
[JsonSerializable(typeof(Tea2DatabaseCaption))]
[System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.14.23019")]
internal partial class Tea2DatabaseCaptionJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
 private JsonTypeInfo<byte> _Byte;

 private JsonTypeInfo<Dictionary<int, Apci_PartNumberCaption>> _DictionaryInt32Apci_PartNumberCaption;

 private JsonTypeInfo<Dictionary<string, Apci_ParameterCodeCaption>> _DictionaryStringApci_ParameterCodeCaption;

 private JsonTypeInfo<Dictionary<string, Apci_ParameterCodeDescription>> _DictionaryStringApci_ParameterCodeDescription;

 private JsonTypeInfo<List<Apci_CommonPSidCaption>> _ListApci_CommonPSidCaption;

 private JsonTypeInfo<List<Apci_CommonSidCaption>> _ListApci_CommonSidCaption;

 private JsonTypeInfo<List<Apci_EnumCaption>> _ListApci_EnumCaption;

 private JsonTypeInfo<List<Apci_EnumValueCaption>> _ListApci_EnumValueCaption;

 private JsonTypeInfo<List<Apci_FmiCaption>> _ListApci_FmiCaption;

 private JsonTypeInfo<List<Apci_GroupCaption>> _ListApci_GroupCaption;

 private JsonTypeInfo<List<Apci_ParameterCodeCaption>> _ListApci_ParameterCodeCaption;

 private JsonTypeInfo<List<Apci_ParameterCodeDescription>> _ListApci_ParameterCodeDescription;

 private JsonTypeInfo<List<Apci_PartNumberCaption>> _ListApci_PartNumberCaption;

 private JsonTypeInfo<List<Apci_PidCaption>> _ListApci_PidCaption;

 private JsonTypeInfo<List<Apci_PidSubCaption>> _ListApci_PidSubCaption;

 private JsonTypeInfo<List<Apci_PpidCaption>> _ListApci_PpidCaption;

 private JsonTypeInfo<List<Apci_PpidSubCaption>> _ListApci_PpidSubCaption;

 private JsonTypeInfo<List<Apci_PSidFmiCaption>> _ListApci_PSidFmiCaption;

 private JsonTypeInfo<List<Apci_QuantityCaption>> _ListApci_QuantityCaption;

 private JsonTypeInfo<List<Apci_SpecificPSidCaption>> _ListApci_SpecificPSidCaption;

 private JsonTypeInfo<List<Apci_SpecificSidCaption>> _ListApci_SpecificSidCaption;

 private JsonTypeInfo<List<Apci_UnitCaption>> _ListApci_UnitCaption;

 private JsonTypeInfo<Apci_CommonPSidCaption> _Apci_CommonPSidCaption;

 private JsonTypeInfo<Apci_CommonSidCaption> _Apci_CommonSidCaption;

 private JsonTypeInfo<Apci_EnumCaption> _Apci_EnumCaption;

 private JsonTypeInfo<Apci_EnumValueCaption> _Apci_EnumValueCaption;

 private JsonTypeInfo<Apci_FmiCaption> _Apci_FmiCaption;

 private JsonTypeInfo<Apci_GroupCaption> _Apci_GroupCaption;

 private JsonTypeInfo<Apci_ParameterCodeCaption> _Apci_ParameterCodeCaption;

 private JsonTypeInfo<Apci_ParameterCodeDescription> _Apci_ParameterCodeDescription;

 private JsonTypeInfo<Apci_PartNumberCaption> _Apci_PartNumberCaption;

 private JsonTypeInfo<Apci_PidCaption> _Apci_PidCaption;

 private JsonTypeInfo<Apci_PidSubCaption> _Apci_PidSubCaption;

 private JsonTypeInfo<Apci_PpidCaption> _Apci_PpidCaption;

 private JsonTypeInfo<Apci_PpidSubCaption> _Apci_PpidSubCaption;

 private JsonTypeInfo<Apci_PSidFmiCaption> _Apci_PSidFmiCaption;

 private JsonTypeInfo<Apci_QuantityCaption> _Apci_QuantityCaption;

 private JsonTypeInfo<Apci_SpecificPSidCaption> _Apci_SpecificPSidCaption;

 private JsonTypeInfo<Apci_SpecificSidCaption> _Apci_SpecificSidCaption;

 private JsonTypeInfo<Apci_UnitCaption> _Apci_UnitCaption;

 private JsonTypeInfo<Tea2DatabaseCaption> _Tea2DatabaseCaption;

 private JsonTypeInfo<int> _Int32;

 private JsonTypeInfo<short> _Int16;

 private JsonTypeInfo<string> _String;

 private const System.Reflection.BindingFlags InstanceMemberBindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

 public JsonTypeInfo<byte> Byte
 {
  get
  {
   return _Byte ?? (_Byte = (JsonTypeInfo<byte>)(object)Options.GetTypeInfo(typeof(byte)));
  }
 }

 private JsonTypeInfo<byte> Create_Byte(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out var jsonTypeInfo))
  {
   jsonTypeInfo = JsonMetadataServices.CreateValueInfo<byte>(options, JsonMetadataServices.ByteConverter);
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 public JsonTypeInfo<Dictionary<int, Apci_PartNumberCaption>> DictionaryInt32Apci_PartNumberCaption
 {
  get
  {
   return _DictionaryInt32Apci_PartNumberCaption ?? (_DictionaryInt32Apci_PartNumberCaption = (JsonTypeInfo<Dictionary<int, Apci_PartNumberCaption>>)(object)Options.GetTypeInfo(typeof(Dictionary<int, Apci_PartNumberCaption>)));
  }
 }

 private JsonTypeInfo<Dictionary<int, Apci_PartNumberCaption>> Create_DictionaryInt32Apci_PartNumberCaption(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<int, Apci_PartNumberCaption>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<Dictionary<int, Apci_PartNumberCaption>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<Dictionary<int, Apci_PartNumberCaption>>);
   jsonCollectionInfoValues.ObjectCreator = () => new Dictionary<int, Apci_PartNumberCaption>();
   jsonCollectionInfoValues.SerializeHandler = null;
   JsonCollectionInfoValues<Dictionary<int, Apci_PartNumberCaption>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<int, Apci_PartNumberCaption>, int, Apci_PartNumberCaption>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 public JsonTypeInfo<Dictionary<string, Apci_ParameterCodeCaption>> DictionaryStringApci_ParameterCodeCaption
 {
  get
  {
   return _DictionaryStringApci_ParameterCodeCaption ?? (_DictionaryStringApci_ParameterCodeCaption = (JsonTypeInfo<Dictionary<string, Apci_ParameterCodeCaption>>)(object)Options.GetTypeInfo(typeof(Dictionary<string, Apci_ParameterCodeCaption>)));
  }
 }

 private JsonTypeInfo<Dictionary<string, Apci_ParameterCodeCaption>> Create_DictionaryStringApci_ParameterCodeCaption(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, Apci_ParameterCodeCaption>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeCaption>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeCaption>>);
   jsonCollectionInfoValues.ObjectCreator = () => new Dictionary<string, Apci_ParameterCodeCaption>();
   jsonCollectionInfoValues.SerializeHandler = DictionaryStringApci_ParameterCodeCaptionSerializeHandler;
   JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeCaption>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, Apci_ParameterCodeCaption>, string, Apci_ParameterCodeCaption>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 private void DictionaryStringApci_ParameterCodeCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Dictionary<string, Apci_ParameterCodeCaption> value)
 {
  if (value == null)
  {
   writer.WriteNullValue();
   return;
  }
  writer.WriteStartObject();
  foreach (KeyValuePair<string, Apci_ParameterCodeCaption> item in value)
  {
   writer.WritePropertyName(item.Key);
   Apci_ParameterCodeCaptionSerializeHandler(writer, item.Value);
  }
  writer.WriteEndObject();
 }

 public JsonTypeInfo<Dictionary<string, Apci_ParameterCodeDescription>> DictionaryStringApci_ParameterCodeDescription
 {
  get
  {
   return _DictionaryStringApci_ParameterCodeDescription ?? (_DictionaryStringApci_ParameterCodeDescription = (JsonTypeInfo<Dictionary<string, Apci_ParameterCodeDescription>>)(object)Options.GetTypeInfo(typeof(Dictionary<string, Apci_ParameterCodeDescription>)));
  }
 }

 private JsonTypeInfo<Dictionary<string, Apci_ParameterCodeDescription>> Create_DictionaryStringApci_ParameterCodeDescription(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<Dictionary<string, Apci_ParameterCodeDescription>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeDescription>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeDescription>>);
   jsonCollectionInfoValues.ObjectCreator = () => new Dictionary<string, Apci_ParameterCodeDescription>();
   jsonCollectionInfoValues.SerializeHandler = DictionaryStringApci_ParameterCodeDescriptionSerializeHandler;
   JsonCollectionInfoValues<Dictionary<string, Apci_ParameterCodeDescription>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateDictionaryInfo<Dictionary<string, Apci_ParameterCodeDescription>, string, Apci_ParameterCodeDescription>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 private void DictionaryStringApci_ParameterCodeDescriptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Dictionary<string, Apci_ParameterCodeDescription> value)
 {
  if (value == null)
  {
   writer.WriteNullValue();
   return;
  }
  writer.WriteStartObject();
  foreach (KeyValuePair<string, Apci_ParameterCodeDescription> item in value)
  {
   writer.WritePropertyName(item.Key);
   Apci_ParameterCodeDescriptionSerializeHandler(writer, item.Value);
  }
  writer.WriteEndObject();
 }

 public JsonTypeInfo<List<Apci_CommonPSidCaption>> ListApci_CommonPSidCaption
 {
  get
  {
   return _ListApci_CommonPSidCaption ?? (_ListApci_CommonPSidCaption = (JsonTypeInfo<List<Apci_CommonPSidCaption>>)(object)Options.GetTypeInfo(typeof(List<Apci_CommonPSidCaption>)));
  }
 }

 private JsonTypeInfo<List<Apci_CommonPSidCaption>> Create_ListApci_CommonPSidCaption(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<List<Apci_CommonPSidCaption>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<List<Apci_CommonPSidCaption>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<List<Apci_CommonPSidCaption>>);
   jsonCollectionInfoValues.ObjectCreator = () => new List<Apci_CommonPSidCaption>();
   jsonCollectionInfoValues.SerializeHandler = ListApci_CommonPSidCaptionSerializeHandler;
   JsonCollectionInfoValues<List<Apci_CommonPSidCaption>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<Apci_CommonPSidCaption>, Apci_CommonPSidCaption>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 private void ListApci_CommonPSidCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, List<Apci_CommonPSidCaption> value)
 {
  if (value == null)
  {
   writer.WriteNullValue();
   return;
  }
  writer.WriteStartArray();
  for (int i = 0; i < value.Count; i++)
  {
   Apci_CommonPSidCaptionSerializeHandler(writer, value[i]);
  }
  writer.WriteEndArray();
 }

 public JsonTypeInfo<List<Apci_CommonSidCaption>> ListApci_CommonSidCaption
 {
  get
  {
   return _ListApci_CommonSidCaption ?? (_ListApci_CommonSidCaption = (JsonTypeInfo<List<Apci_CommonSidCaption>>)(object)Options.GetTypeInfo(typeof(List<Apci_CommonSidCaption>)));
  }
 }

 private JsonTypeInfo<List<Apci_CommonSidCaption>> Create_ListApci_CommonSidCaption(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<List<Apci_CommonSidCaption>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<List<Apci_CommonSidCaption>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<List<Apci_CommonSidCaption>>);
   jsonCollectionInfoValues.ObjectCreator = () => new List<Apci_CommonSidCaption>();
   jsonCollectionInfoValues.SerializeHandler = ListApci_CommonSidCaptionSerializeHandler;
   JsonCollectionInfoValues<List<Apci_CommonSidCaption>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<Apci_CommonSidCaption>, Apci_CommonSidCaption>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 private void ListApci_CommonSidCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, List<Apci_CommonSidCaption> value)
 {
  if (value == null)
  {
   writer.WriteNullValue();
   return;
  }
  writer.WriteStartArray();
  for (int i = 0; i < value.Count; i++)
  {
   Apci_CommonSidCaptionSerializeHandler(writer, value[i]);
  }
  writer.WriteEndArray();
 }

 public JsonTypeInfo<List<Apci_EnumCaption>> ListApci_EnumCaption
 {
  get
  {
   return _ListApci_EnumCaption ?? (_ListApci_EnumCaption = (JsonTypeInfo<List<Apci_EnumCaption>>)(object)Options.GetTypeInfo(typeof(List<Apci_EnumCaption>)));
  }
 }

 private JsonTypeInfo<List<Apci_EnumCaption>> Create_ListApci_EnumCaption(JsonSerializerOptions options)
 {
  if (!TryGetTypeInfoForRuntimeCustomConverter<List<Apci_EnumCaption>>(options, out var jsonTypeInfo))
  {
   JsonCollectionInfoValues<List<Apci_EnumCaption>> jsonCollectionInfoValues = default(JsonCollectionInfoValues<List<Apci_EnumCaption>>);
   jsonCollectionInfoValues.ObjectCreator = () => new List<Apci_EnumCaption>();
   jsonCollectionInfoValues.SerializeHandler = ListApci_EnumCaptionSerializeHandler;
   JsonCollectionInfoValues<List<Apci_EnumCaption>> valueInfo = jsonCollectionInfoValues;
   jsonTypeInfo = JsonMetadataServices.CreateListInfo<List<Apci_EnumCaption>, Apci_EnumCaption>(options, valueInfo);
   jsonTypeInfo.NumberHandling = null;
  }
  jsonTypeInfo.OriginatingResolver = this;
  return jsonTypeInfo;
 }

 private void ListApci_EnumCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, List<Apci_EnumCaption> value)
 {
  if (value == null)
  {
   writer.WriteNullValue();
   return;
  }
  writer.WriteStartArray();
  for (int i = 0; i < value.Count; i++)
  {
   Apci_EnumCaptionSerializeHandler(writer, value[i]);
  }
  writer.WriteEndArray();
 }
}
