/*
 * Describes one J1587 enum member by code, long value and identifier.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IEnumValue
{
    int Code { get; }

    long Value { get; }

    string Identifier { get; }
}
