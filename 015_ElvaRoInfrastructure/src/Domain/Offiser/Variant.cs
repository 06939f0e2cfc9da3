/*
 * Family and variant identifier pair, used for language change operations.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Variant
{
    public string FamilyId { get; set; }

    public string VariantId { get; set; }
}
