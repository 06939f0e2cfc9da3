/*
 * Value kinds for J1939 parameters; Unknown is 0 and is the default value.
 */
namespace ElvaRo.Core.J1939.Metadata;

public enum J1939ParameterType
{
  Unknown = 0,
  Boolean,
  Enum,
  Double,
  String
}
