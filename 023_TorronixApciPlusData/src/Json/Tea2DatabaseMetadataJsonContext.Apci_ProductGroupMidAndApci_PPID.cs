/*
 * Supplies System.Text.Json with the metadata it needs to read and write two data types,
 * Apci_ProductGroupMid and Apci_PPID, without finding their shape by reflection at run time. The
 * Apci_ProductGroupMid property asks the context's options for the type info once, which leads to
 * Create_Apci_ProductGroupMid. That method either defers to a converter registered at run time or
 * builds object metadata from a creator, a property initializer and a serialize handler. For
 * Apci_PPID, Apci_PPIDPropInit describes fourteen properties with typed getters and setters, and
 * Apci_PPIDSerializeHandler writes the same fourteen values directly to a Utf8JsonWriter. Both
 * list the members in the same order, so adding, removing or retyping a member of Apci_PPID needs
 * a matching change in both.
 */
namespace Torronix.ApciPlus.Data.Json
{
	internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
	{
		/// <summary>
		/// Returns the metadata for Apci_ProductGroupMid, filling the _Apci_ProductGroupMid field
		/// on first access through Options.GetTypeInfo and reusing it afterwards. GetTypeInfo
		/// returns the non-generic JsonTypeInfo, so the cast to the generic form is what lets
		/// callers use typed serializer overloads. The cast holds only while the resolver returns
		/// metadata built for this exact type.
		/// </summary>
		public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid> Apci_ProductGroupMid
			=> _Apci_ProductGroupMid ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid));

		/// <summary>
		/// Builds the metadata for Apci_ProductGroupMid against the given options. A converter
		/// registered on the options at run time takes priority over the description built here, so
		/// the JSON shape of this type can still be replaced from the options alone.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid> Create_Apci_ProductGroupMid(global::System.Text.Json.JsonSerializerOptions options)
		{
			// When the options carry a converter for Apci_ProductGroupMid,
			// TryGetTypeInfoForRuntimeCustomConverter returns true with a type info that wraps
			// that converter, and the whole object description below is skipped.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid> jsonTypeInfo))
			{
				// Describes how to create the object, where its property metadata comes from and
				// which routine writes it. No parameterized constructor is described, so reading
				// always starts from a new instance and then assigns properties one by one.
				var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>
				{
					// The static lambda calls the parameterless constructor, so
					// Apci_ProductGroupMid must keep an accessible one for deserialization to
					// compile and work.
					ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid(),
					ObjectWithParameterizedConstructorCreator = null,
					PropertyMetadataInitializer = _ => Apci_ProductGroupMidPropInit(options),
					ConstructorParameterMetadataInitializer = null,
					ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
					SerializeHandler = Apci_ProductGroupMidSerializeHandler
				};

				// CreateObjectInfo combines the description with the options into a JsonTypeInfo.
				// These must be the options the type info will be used with, because converters
				// and naming come from them.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>(options, objectInfo);
				// A null NumberHandling gives the type no setting of its own, so the value from
				// the options applies. Setting Strict here instead would override whatever the
				// options specify.
				jsonTypeInfo.NumberHandling = null;
			}

			// Both branches reach this line, including the runtime-converter one. The metadata is
			// therefore always marked as produced by this context, whichever way it was built.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Returns the property descriptions for Apci_PPID, one per serialized member, in the order
		/// metadata-driven serialization uses them. Each entry is built with CreatePropertyInfo
		/// against the supplied options, so the converter for each member type (short, byte, float,
		/// int, double) is resolved from those options. A fresh array is built on every call.
		/// </summary>
		private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_PPIDPropInit(global::System.Text.Json.JsonSerializerOptions options)
		{
			// The size must match the fourteen assignments that follow, indexes 0 to 13. Adding a
			// member means growing this number, or the new assignment throws
			// IndexOutOfRangeException.
			var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[14];

			// PpidNumber is declared as short, matching the typeof(short) used in its reflection
			// lookup. If a member's type changes, the generic argument, the getter and setter
			// types and that lookup type must all change together.
			var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<short>
			{
				// The getter and setter cast the untyped object to Apci_PPID, so they are valid
				// only for instances of that type. A null Converter and IgnoreCondition defer to
				// the options. A null JsonPropertyName makes the JSON key come from PropertyName,
				// subject to any naming policy on the options. The same pattern repeats for every
				// entry below.
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).PpidNumber,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).PpidNumber = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "PpidNumber",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("PpidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(short), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			// Index 0 makes PpidNumber the first property in metadata-driven output, matching the
			// first write in Apci_PPIDSerializeHandler.
			properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

			// NumberOfDecimals is a byte, so reading a JSON value outside 0 to 255, such as 300,
			// fails instead of wrapping around.
			var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).NumberOfDecimals,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).NumberOfDecimals = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "NumberOfDecimals",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("NumberOfDecimals", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

			// Invert is stored and written as a byte number rather than a JSON boolean. A value of
			// 1 appears as 1, and reading true into it fails.
			var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Invert,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Invert = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Invert",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Invert", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

			// PreOffset, Offset and Resolution are single-precision floats. A JSON value such as
			// 0.1 is read into the nearest float, which is close to 0.1 but not exact.
			var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).PreOffset,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).PreOffset = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "PreOffset",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("PreOffset", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(float), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

			var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Offset,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Offset = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Offset",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Offset", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(float), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);

			var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Resolution,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Resolution = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Resolution",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Resolution", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(float), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);

			// Signed is also a byte number, not a boolean, and follows the same 0 to 255 range as
			// the other byte members.
			var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Signed,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Signed = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Signed",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Signed", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);

			// TransmissionUpdatePeriod is an int, so a JSON value beyond Int32 range, such as
			// 3000000000, cannot be read into it.
			var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).TransmissionUpdatePeriod,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).TransmissionUpdatePeriod = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "TransmissionUpdatePeriod",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("TransmissionUpdatePeriod", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);

			// Min and Max are doubles, unlike the float offsets, so the bounds keep double
			// precision when read and written.
			var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Min,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Min = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Min",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Min", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(double), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);

			var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Max,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Max = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Max",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Max", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(double), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info9);

			// Format is a byte like the code members below, limited to 0 to 255 on reading.
			var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Format,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Format = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Format",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Format", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info10);

			// Mask is a signed int, so a mask with the top bit set is written as a negative
			// number: 0x80000000 appears as -2147483648.
			var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Mask,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).Mask = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "Mask",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("Mask", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info11);

			// QuantityCode and UnitCode are bytes, so each holds a number from 0 to 255 and is
			// written as a plain JSON number.
			var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).QuantityCode,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).QuantityCode = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "QuantityCode",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info12);

			var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
			{
				IsProperty = true,
				IsPublic = true,
				IsVirtual = false,
				DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID),
				Converter = null,
				Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).UnitCode,
				Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID)obj).UnitCode = value,
				IgnoreCondition = null,
				HasJsonInclude = false,
				IsExtensionData = false,
				NumberHandling = null,
				PropertyName = "UnitCode",
				JsonPropertyName = null,
				AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID).GetProperty("UnitCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
			};
			// Index 13 is the last slot; UnitCode closes both this array and the object written by
			// Apci_PPIDSerializeHandler.
			properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info13);

			return properties;
		}

		/// <summary>
		/// Writes an Apci_PPID to the writer as one JSON object with fourteen numeric members,
		/// reading the properties directly instead of through the getters above. Each key comes
		/// from its PropName_ member, and the order follows the indexes in Apci_PPIDPropInit, so
		/// both paths list the members in the same sequence.
		/// </summary>
		private void Apci_PPIDSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID value)
		{
			// A null instance becomes the JSON literal null rather than an empty object, and
			// nothing else is written for it.
			if (value is null)
			{
				writer.WriteNullValue();
				return;
			}

			// Every member is written without condition, including zero values, so a default
			// Apci_PPID still produces all fourteen keys.
			writer.WriteStartObject();
			// Utf8JsonWriter has no short or byte overloads, so short and byte members convert to
			// int here; a PpidNumber of -5 is written as -5.
			writer.WriteNumber(PropName_PpidNumber, value.PpidNumber);
			writer.WriteNumber(PropName_NumberOfDecimals, value.NumberOfDecimals);
			writer.WriteNumber(PropName_Invert, value.Invert);
			// Float members use the float overload, which writes the shortest text that reads back
			// to the same float, so a Resolution of 0.1f appears as 0.1.
			writer.WriteNumber(PropName_PreOffset, value.PreOffset);
			writer.WriteNumber(PropName_Offset, value.Offset);
			writer.WriteNumber(PropName_Resolution, value.Resolution);
			writer.WriteNumber(PropName_Signed, value.Signed);
			// TransmissionUpdatePeriod uses the int overload directly, with no conversion.
			writer.WriteNumber(PropName_TransmissionUpdatePeriod, value.TransmissionUpdatePeriod);
			// Min and Max use the double overload. A NaN or infinite value makes WriteNumber
			// throw, since a JSON number cannot represent it.
			writer.WriteNumber(PropName_Min, value.Min);
			writer.WriteNumber(PropName_Max, value.Max);
			writer.WriteNumber(PropName_Format, value.Format);
			writer.WriteNumber(PropName_Mask, value.Mask);
			writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
			writer.WriteNumber(PropName_UnitCode, value.UnitCode);
			// Closing the object keeps the writer's nesting balanced; if any write above throws,
			// the object is left open in the writer.
			writer.WriteEndObject();
		}
	}
}
