/*
 * J1939 node identified by a source-address id. Its descriptive strings (part and serial number,
 * location, type, manufacturer, software identification) default to empty and are settable only
 * inside the assembly. It also carries software, hardware, product identity and connection
 * information. AllPartNumbers merges the node's own PartNumber with every component part number.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class J1939Node : ValueObjectBase<J1939Node, IJ1939Node, INode>, IJ1939Node
{
    public IJ1939NodeId Id { get; set; }

    /// <summary>
    /// The empty default counts as blank, so AllPartNumbers skips it.
    /// </summary>
    public string PartNumber { get; internal set; } = string.Empty;
    public string SerialNumber { get; internal set; } = string.Empty;
    public string Location { get; internal set; } = string.Empty;
    public string Type { get; internal set; } = string.Empty;
    public string ManufacturerName { get; internal set; } = string.Empty;
    public string SoftwareIdentification { get; internal set; } = string.Empty;

    public ISoftware MainSoftware { get; set; }
    public IHardware MainHardware { get; set; }
    public IReadOnlyList<ISoftware> DataList { get; set; }
    public IReadOnlyList<IHardware> SubHardwareList { get; set; }
    public IReadOnlyList<ISoftware> ComplementarySoftwareList { get; set; }
    public IProductIdentifier ProductIdentifier { get; set; }

    public IJ1939ConnectionInformation ConnectionInformation { get; set; }

    /// <summary>
    /// Null items and blank part numbers are skipped and repeats are dropped ordinally. A
    /// PartNumber equal to MainSoftware's part number therefore appears once.
    /// </summary>
    public IReadOnlyList<string> AllPartNumbers()
    {
        var result = new List<string>();
        var seen = new HashSet<string>(StringComparer.Ordinal);

        void addPartNumber(string partNumber)
        {
            if (!string.IsNullOrWhiteSpace(partNumber) && seen.Add(partNumber))
            {
                result.Add(partNumber);
            }
        }

        void addSoftware(IEnumerable<ISoftware> softwareList)
        {
            foreach (var software in softwareList.ToEmptyIfNull())
            {
                if (software != null)
                {
                    addPartNumber(software.PartNumber);
                }
            }
        }

        void addHardware(IEnumerable<IHardware> hardwareList)
        {
            foreach (var hardware in hardwareList.ToEmptyIfNull())
            {
                if (hardware != null)
                {
                    addPartNumber(hardware.PartNumber);
                }
            }
        }

        addPartNumber(MainSoftware?.PartNumber);
        addPartNumber(MainHardware?.PartNumber);
        addSoftware(DataList);
        addHardware(SubHardwareList);
        addSoftware(ComplementarySoftwareList);
        // Added last, but its position does not matter because the result is sorted afterwards.
        addPartNumber(PartNumber);

        return result.OrderBy(x => x).ToList();
    }

    public void SetConnectionInformation(IJ1939ConnectionInformation connectionInformation)
    {
        ConnectionInformation = connectionInformation;
    }

    /// <summary>
    /// With a J1939NodeId the address prints in decimal, so source address 0x21 gives "SA 33".
    /// </summary>
    public override string ToString() => $"SA {Id}";
}
