/*
 * Names two adapter kinds: Vocom2 and a generic RP1210 adapter.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public enum AdapterType
{
    Vocom2,
    GenericRp1210
}
