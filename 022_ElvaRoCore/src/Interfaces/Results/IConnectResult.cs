/*
 * Connect result grouping connection descriptions by protocol; every member is nullable, ISO 13400
 * has at most one entry, and AllConnectionInformations uses the base interface type.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IConnectResult : IResult
{
  IReadOnlyList<IIso15765ConnectionInformation>? Iso15765ConnectionInformations { get; }
  IReadOnlyList<IJ1587ConnectionInformation>? J1587ConnectionInformations { get; }
  IReadOnlyList<IJ1939ConnectionInformation>? J1939ConnectionInformations { get; }
  IIso13400ConnectionInformation? Iso13400ConnectionInformation { get; }
  IReadOnlyList<IConnectionInformation>? AllConnectionInformations { get; }
}
