/*
 * Describes a filter by its integer id and an exclusive flag.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IFilter
{
    int FilterId { get; }

    bool IsExclusive { get; }
}
