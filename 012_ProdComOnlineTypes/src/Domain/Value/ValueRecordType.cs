/*
 * Shapes a value record can take; Array is 0 and therefore the default.
 */
namespace ProdComOnline.Types.Domain.Value;

public enum ValueRecordType
{
  Array,

  BitField,

  Blob,

  Boolean,

  Enum,

  Scalar,

  String,

  Struct,
}
