/*
 * Writes JSON for the MswToParameter and MswToRoutine models, and builds the JSON metadata for
 * MswToRoutine and Parameter inside a JsonSerializerContext partial. The two write handlers emit
 * properties in a fixed order and pass nested values to other handlers or type infos in the same
 * context. The MswToRoutine and Parameter properties cache their type info on first read by
 * calling Options.GetTypeInfo, and the matching Create_ methods build that info. Each Create_
 * method either takes the info for a custom converter registered at runtime or builds object
 * metadata from a parameterless constructor, a property initializer and a write handler, then
 * marks this context as the resolver that produced it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json
{
	internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
	{
		/// <summary>
		/// Writes one MswToParameter as a JSON object with a fixed property order. It calls
		/// Utf8JsonWriter directly instead of looking up metadata for each member. A null instance
		/// becomes the JSON literal null, so callers can pass a missing reference without checking
		/// it first.
		/// </summary>
		private void MswToParameterSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Model.MswToParameter value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartObject();
			writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
			// NodeFamily is cast to int so that the int overload of WriteNumber is used and the
			// value is written as a plain number.
			writer.WriteNumber(PropName_NodeFamily, (int)value.NodeFamily);
			writer.WriteString(PropName_ParameterCodeFk, value.ParameterCodeFk);
			writer.WritePropertyName(PropName_RequestMethods);
			// RequestMethods and UpdateMethods share the ParameterAccessType type info, so both
			// are written by the same rules.
			JsonSerializer.Serialize(writer, value.RequestMethods, ParameterAccessType);
			writer.WritePropertyName(PropName_UpdateMethods);
			JsonSerializer.Serialize(writer, value.UpdateMethods, ParameterAccessType);
			writer.WritePropertyName(PropName_AreaId);
			// Each nullable member goes through JsonSerializer with its Nullable type info. A
			// value without HasValue is written as null instead of 0, which keeps "absent"
			// separate from a real zero, such as AreaId 0.
			JsonSerializer.Serialize(writer, value.AreaId, NullableByte);
			writer.WritePropertyName(PropName_Address);
			JsonSerializer.Serialize(writer, value.Address, NullableInt64);
			writer.WritePropertyName(PropName_MemoryId);
			JsonSerializer.Serialize(writer, value.MemoryId, NullableByte);
			writer.WritePropertyName(PropName_AddressAccessLevel);
			JsonSerializer.Serialize(writer, value.AddressAccessLevel, NullableByte);
			writer.WritePropertyName(PropName_DataIdentifier);
			JsonSerializer.Serialize(writer, value.DataIdentifier, NullableUInt16);
			writer.WritePropertyName(PropName_DidIsBigEndian);
			JsonSerializer.Serialize(writer, value.DidIsBigEndian, NullableBoolean);
			writer.WritePropertyName(PropName_DidAccessLevel);
			JsonSerializer.Serialize(writer, value.DidAccessLevel, NullableByte);
			writer.WritePropertyName(PropName_DataSize);
			JsonSerializer.Serialize(writer, value.DataSize, NullableUInt32);
			writer.WritePropertyName(PropName_DidDataSize);
			JsonSerializer.Serialize(writer, value.DidDataSize, NullableUInt32);
			// When DisplayCondition is null, WriteString writes a JSON null for it, not an empty
			// string.
			writer.WriteString(PropName_DisplayCondition, value.DisplayCondition);
			writer.WritePropertyName(PropName_SupportedEnumValues);
			// The dictionary and list members call their handlers directly instead of going
			// through JsonSerializer. This skips the type-info lookup but still writes each value
			// under the property name written just above it.
			DictionaryStringListStringSerializeHandler(writer, value.SupportedEnumValues);
			writer.WritePropertyName(PropName_NodeTypesAndNodePositions);
			ListNodeNameSerializeHandler(writer, value.NodeTypesAndNodePositions);
			writer.WritePropertyName(PropName_Parameter);
			// The nested Parameter and MainSoftware objects are written inline through their own
			// handlers, so the output nests them rather than referring to them.
			ParameterSerializeHandler(writer, value.Parameter);
			writer.WritePropertyName(PropName_MainSoftware);
			MainSoftwareSerializeHandler(writer, value.MainSoftware);
			writer.WriteString(PropName_AuthorizedUsageGroups, value.AuthorizedUsageGroups);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Caches the MswToRoutine type info in _MswToRoutine. The first read asks
		/// Options.GetTypeInfo, which resolves through the options' resolver and ends up in
		/// Create_MswToRoutine, and later reads return the cached object. The cast expects the
		/// resolver to return info typed for MswToRoutine.
		/// </summary>
		public JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.MswToRoutine> MswToRoutine
		{
			get => _MswToRoutine ?? (_MswToRoutine = (JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.MswToRoutine>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine)));
		}

		/// <summary>
		/// Builds the type info for MswToRoutine. If the options hold a custom converter for this
		/// type, TryGetTypeInfoForRuntimeCustomConverter supplies that info and the object metadata
		/// below is not built. Otherwise the metadata links the constructor, the property list and
		/// the fast write handler.
		/// </summary>
		private JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.MswToRoutine> Create_MswToRoutine(JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Model.MswToRoutine>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.MswToRoutine> jsonTypeInfo))
			{
				var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Model.MswToRoutine>
				{
					// Reading JSON creates an empty MswToRoutine through its parameterless
					// constructor and then fills it with the setters from MswToRoutinePropInit.
					// The property list is built only when the initializer is first called, not
					// when this info is created.
					ObjectCreator = () => new global::Torronix.ApciPlus.Data.Model.MswToRoutine(),
					ObjectWithParameterizedConstructorCreator = null,
					PropertyMetadataInitializer = _ => MswToRoutinePropInit(options),
					ConstructorParameterMetadataInitializer = null,
					ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
					SerializeHandler = MswToRoutineSerializeHandler
				};

				// Setting NumberHandling to null leaves the type without its own setting, so
				// number handling from the options applies.
				jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Model.MswToRoutine>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}

			// OriginatingResolver is set on both paths, so the info records this context as its
			// source even when it came from a runtime converter.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Builds the metadata for MswToRoutine's eight properties, in the same order that
		/// MswToRoutineSerializeHandler writes them. Adding a property means growing the array,
		/// adding a block here and adding a write call in the handler, or the read and write sides
		/// will no longer match.
		/// </summary>
		private static JsonPropertyInfo[] MswToRoutinePropInit(JsonSerializerOptions options)
		{
			// The array length must equal the number of info blocks below. A ninth block without a
			// larger array would throw IndexOutOfRangeException the first time the list is built.
			var properties = new JsonPropertyInfo[8];

			// In each block, Converter and JsonPropertyName are null, so the JSON name is the
			// property name as written and the converter comes from the options.
			// AttributeProviderFactory finds the property by reflection only when its attributes
			// are needed.
			var info0 = new JsonPropertyInfoValues<int>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).MainSoftwarePartNumberFk,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).MainSoftwarePartNumberFk = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "MainSoftwarePartNumberFk",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("MainSoftwarePartNumberFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
			// NodeFamily is a ushort on MswToRoutine. Its metadata uses that type, while the write
			// handler widens it to int.
			var info1 = new JsonPropertyInfoValues<ushort>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).NodeFamily,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).NodeFamily = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "NodeFamily",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("NodeFamily", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(ushort), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
			// DiagnosticObjectIdFk is a string, so when it is null the read path leaves the setter
			// receiving null.
			var info2 = new JsonPropertyInfoValues<string>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).DiagnosticObjectIdFk,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).DiagnosticObjectIdFk = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "DiagnosticObjectIdFk",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("DiagnosticObjectIdFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
			var info3 = new JsonPropertyInfoValues<ushort>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).RoutineIdentifier,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).RoutineIdentifier = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "RoutineIdentifier",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("RoutineIdentifier", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(ushort), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
			var info4 = new JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).AccessLevel,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).AccessLevel = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "AccessLevel",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("AccessLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
			// Routine is a nested object, and its own metadata is resolved through the options
			// when this property is read or written.
			var info5 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.Model.Routine>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).Routine,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).Routine = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Routine",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("Routine", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::Torronix.ApciPlus.Data.Model.Routine), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
			// MainSoftware is also nested. Its metadata comes from the options in the same way as
			// Routine.
			var info6 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.Model.MainSoftware>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).MainSoftware,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).MainSoftware = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "MainSoftware",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("MainSoftware", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::Torronix.ApciPlus.Data.Model.MainSoftware), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
			var info7 = new JsonPropertyInfoValues<string>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).AuthorizedUsageGroups,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Model.MswToRoutine)obj).AuthorizedUsageGroups = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "AuthorizedUsageGroups",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.MswToRoutine).GetProperty("AuthorizedUsageGroups", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			// AuthorizedUsageGroups is the last entry, at index 7, which fills the eight-slot
			// array exactly.
			properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);
			return properties;
		}

		/// <summary>
		/// Writes one MswToRoutine with its members in declaration order. A null instance is
		/// written as JSON null and nothing else is emitted for it.
		/// </summary>
		private void MswToRoutineSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Model.MswToRoutine value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartObject();
			writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
			// The ushort values are widened to int for WriteNumber. For example, a
			// RoutineIdentifier of 65535 is written as 65535 and does not wrap to a negative
			// number. AccessLevel, a byte, is widened without a cast.
			writer.WriteNumber(PropName_NodeFamily, (int)value.NodeFamily);
			writer.WriteString(PropName_DiagnosticObjectIdFk, value.DiagnosticObjectIdFk);
			writer.WriteNumber(PropName_RoutineIdentifier, (int)value.RoutineIdentifier);
			writer.WriteNumber(PropName_AccessLevel, value.AccessLevel);
			writer.WritePropertyName(PropName_Routine);
			// Routine and MainSoftware are nested through their handlers directly, so each one
			// appears as an inline object under its property name.
			RoutineSerializeHandler(writer, value.Routine);
			writer.WritePropertyName(PropName_MainSoftware);
			MainSoftwareSerializeHandler(writer, value.MainSoftware);
			// AuthorizedUsageGroups is written as a string, and as JSON null when it is null.
			writer.WriteString(PropName_AuthorizedUsageGroups, value.AuthorizedUsageGroups);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Caches the Parameter type info in _Parameter in the same way as MswToRoutine: the first
		/// read goes through Options.GetTypeInfo and later reads return the cached value.
		/// </summary>
		public JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.Parameter> Parameter
		{
			get => _Parameter ?? (_Parameter = (JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.Parameter>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Model.Parameter)));
		}

		/// <summary>
		/// Builds the Parameter type info in the same way as Create_MswToRoutine: it uses a runtime
		/// converter's info when one is registered, and otherwise builds object metadata from the
		/// parameterless constructor, ParameterPropInit and ParameterSerializeHandler.
		/// </summary>
		private JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.Parameter> Create_Parameter(JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Model.Parameter>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.Model.Parameter> jsonTypeInfo))
			{
				var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Model.Parameter>
				{
					// Reading JSON creates a Parameter with its parameterless constructor and then
					// sets its properties one by one.
					ObjectCreator = () => new global::Torronix.ApciPlus.Data.Model.Parameter(),
					ObjectWithParameterizedConstructorCreator = null,
					PropertyMetadataInitializer = _ => ParameterPropInit(options),
					ConstructorParameterMetadataInitializer = null,
					ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.Parameter).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
					SerializeHandler = ParameterSerializeHandler
				};

				jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Model.Parameter>(options, objectInfo);
				// Leaving NumberHandling null lets the number handling from the options apply to
				// Parameter.
				jsonTypeInfo.NumberHandling = null;
			}

			// Marking this context as the originating resolver ties the Parameter info back to
			// this context on both paths.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
	}
}
