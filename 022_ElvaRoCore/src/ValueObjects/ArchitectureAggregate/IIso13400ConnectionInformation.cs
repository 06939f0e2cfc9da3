/*
 * ISO 13400 information extends the ISO 15765 one with an Ethernet choice and an optional IP
 * address.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface IIso13400ConnectionInformation : IIso15765ConnectionInformation, IEquatable<IIso13400ConnectionInformation>
{
  EthernetType Ethernet { get; }
  string? IpAddress { get; }
}
