/*
 * Exposes Tea2 fault flags and maps them to the general flag: ExtendedFaultCodes set gives
 * ExtendedData, anything else gives Doid.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface ITea2FaultProperties : IFaultProperties
{
    new Tea2FaultProperty Flags { get; }

    FaultProperty IFaultProperties.Flags =>
        Flags.HasFlag(Tea2FaultProperty.ExtendedFaultCodes)
        ? FaultProperty.ExtendedData
        : FaultProperty.Doid;
}
