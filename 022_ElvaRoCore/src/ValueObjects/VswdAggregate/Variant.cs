/*
 * Pairs a family identifier with a variant identifier.
 */
namespace ElvaRo.Core.ValueObjects.VswdAggregate;

public class Variant : IVariant
{
    public string FamilyId { get; set; } = default!;

    public string VariantId { get; set; } = default!;
}
