/*
 * Bit flags naming audiences that combine with bitwise OR, so Development | Aftermarket gives 5.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

[Flags]
public enum AudienceFlags
{
    None          = 0,
    Development   = 1 << 0,  // 1
    Manufacturing = 1 << 1,  // 2
    Aftermarket   = 1 << 2,  // 4
    LegislatedOdb = 1 << 3,  // 8
}
