/*
 * Picks the concrete value class from the object's Type member, read as a ValueRecordType, and
 * converts the object to that class with the supplied serializer, so nested converters apply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Value;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// Value JSON converter
/// </summary>
public class ValueConverter : JsonConverterBase<IValueType>
{
    protected override IValueType Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        var typeMemberName = nameof(IValueType.Type);

        // Without a Type member, matched ignoring case, the method returns null instead of
        // throwing, so an untyped object yields a null value.
        if (!memberNames.Contains(typeMemberName, StringComparer.OrdinalIgnoreCase)) { return default; }
        // Note: Get ValueRecordType first as not all values may not be immediately serializable to
        // a Value type, such as a blob byte[] => 0x00, 0x01, etc.
        var recordValueType = RetrieveEnum<ValueRecordType>(jObject, memberNames, typeMemberName);

        // Each of the eight handled ValueRecordType values maps to the class with the same stem,
        // e.g. Scalar to ScalarType and Blob to BlobType.
        switch (recordValueType)
        {
            case ValueRecordType.Array:
                return jObject.ToObject<ArrayType>(serializer);

            case ValueRecordType.BitField:
                return jObject.ToObject<BitFieldType>(serializer);

            case ValueRecordType.Blob:
                return jObject.ToObject<BlobType>(serializer);

            case ValueRecordType.Boolean:
                return jObject.ToObject<BooleanType>(serializer);

            case ValueRecordType.Enum:
                return jObject.ToObject<EnumType>(serializer);

            case ValueRecordType.Scalar:
                return jObject.ToObject<ScalarType>(serializer);

            case ValueRecordType.String:
                return jObject.ToObject<StringType>(serializer);

            case ValueRecordType.Struct:
                return jObject.ToObject<StructType>(serializer);

            // A Type value without a case, including a numeric one outside the handled values,
            // throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException("valueRecordType", $"{recordValueType}");
        }
    }
}
