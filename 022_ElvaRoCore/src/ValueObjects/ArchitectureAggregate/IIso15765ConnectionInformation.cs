namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// Connection information of the ISO 15765 family: CAN, ISO 13400 (DoIP) and SOVD.
/// </summary>
public interface IIso15765ConnectionInformation : IConnectionInformation, IEquatable<IIso15765ConnectionInformation>
{
}
