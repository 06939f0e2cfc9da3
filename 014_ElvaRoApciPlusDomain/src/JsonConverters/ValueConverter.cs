/*
 * Turns a JSON object describing a value record into one of eight concrete type classes. The class
 * is chosen by the object's Type property and deserialized with the serializer passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.DataDefinitions;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class ValueConverter : JsonConverterBase<object>
    {
        protected override object Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer)
        {
            // An object with no properties yields null before the Type lookup, so {} does not
            // throw.
            if (jObject.Type == JTokenType.None ||
                jObject.Type == JTokenType.Null ||
                jObject.Properties().Count() <= 0)
            {
                return null;
            }

            // Type is required: a missing Type property throws ArgumentOutOfRangeException, and an
            // unknown name makes Enum.Parse throw. For example, "scalar" matches Scalar because
            // parsing ignores case.
            var valueRecordType = RetrieveEnum<ValueRecordType>(jObject, memberNames, "Type");
            switch (valueRecordType)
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
                // Reached by a numeric Type string that names no ValueRecordType member, since
                // Enum.Parse accepts numbers.
                default:
                    throw new ArgumentOutOfRangeException(nameof(valueRecordType), $"{valueRecordType}");
            }
        }
    }
}
