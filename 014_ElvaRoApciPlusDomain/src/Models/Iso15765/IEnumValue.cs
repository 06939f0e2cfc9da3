/*
 * Describes one enum member as an identifier with a ulong value.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IEnumValue
{
    string Identifier { get; }

    ulong Value { get; }
}
