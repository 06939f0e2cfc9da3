/*
 * Describes a formula by its global id, expression and category.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IFormula
{
    string GlobalId { get; }

    string Expression { get; }

    string Category { get; }
}
