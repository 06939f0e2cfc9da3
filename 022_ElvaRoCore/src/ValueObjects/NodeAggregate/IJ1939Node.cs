/*
 * J1939 node described by plain strings (part and serial number, location, type, manufacturer and
 * software identification) and keyed by a J1939 node id.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IJ1939Node : INode<IJ1939NodeId, IJ1939ConnectionInformation>
{
    public string PartNumber { get; }
    public string SerialNumber { get; }

    public string Location { get; }

    public string Type { get; }

    public string ManufacturerName { get; }

    public string SoftwareIdentification { get; }
}
