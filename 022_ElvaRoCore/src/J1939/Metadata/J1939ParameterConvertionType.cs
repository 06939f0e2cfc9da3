/*
 * Conversion kinds for J1939 parameters; Unknown is 0 and the other kinds count up from 1.
 */
namespace ElvaRo.Core.J1939.Metadata;

public enum J1939ParameterConvertionType
{
  Unknown = 0,
  Bits,
  Bit,
  Byte,
  Bytes,
  Variable
}
