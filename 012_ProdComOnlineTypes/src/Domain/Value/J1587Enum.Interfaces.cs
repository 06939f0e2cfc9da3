/*
 * J1587 enum contracts: an enum with a 16-bit id and its values, each value carrying a byte enum
 * code, an int value code and an identifier.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Value
{
  public interface IJ1587EnumValue : IEquatable<IJ1587EnumValue>
  {
    byte EnumCode { get; }

    int EnumValueCode { get; }

    string Identifier { get; }
  }

  public interface IJ1587Enum : IEquatable<IJ1587Enum>
  {
    ushort EnumId { get; }

    IReadOnlyList<IJ1587EnumValue> EnumValues { get; }
  }
}
