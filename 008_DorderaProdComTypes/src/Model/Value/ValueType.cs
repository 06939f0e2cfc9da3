/*
 * Kinds a value reports through IValue.Type; inside this namespace the name shadows
 * System.ValueType.
 */
namespace Dordera.ProdCom.Types.Model.Value;

public enum ValueType
{
    Bool,
    Enum,
    String,
    Blob,
    Bitfield,
    Struct,
    Array,
    Axis,
    Matrix,
    SByte,
    Byte,
    UShort,
    Short,
    UInteger,
    Integer,
    ULong,
    Long,
    Float,
    Double
}
