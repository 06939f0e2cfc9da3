/*
 * Selects whether DoIP filter data holds a VIN or an EID.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

public enum FilterType
{
    VinFilter,
    EidFilter
}
