/*
 * J1587 node identified by a Mid. It holds a downloader, main and sub software lists, hardware,
 * product identity and J1587 connection information. AllPartNumbers flattens every software and
 * hardware part into one sorted list without repeats, and ToString labels the node by its MID
 * value.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class J1587Node : ValueObjectBase<J1587Node, IJ1587Node, INode>, IJ1587Node
{
    public IMid Id { get; set; }

    public ISoftware Downloader { get; set; }
    public IReadOnlyList<ISoftware> SubDataList { get; set; }
    public IReadOnlyList<ISoftware> SubSoftwareList { get; set; }
    public IReadOnlyList<ISoftware> SubComplementarySoftwareList { get; set; }
    public ISoftware MainSoftware { get; set; }
    public IHardware MainHardware { get; set; }
    public IReadOnlyList<ISoftware> DataList { get; set; }
    public IReadOnlyList<IHardware> SubHardwareList { get; set; }
    public IReadOnlyList<ISoftware> ComplementarySoftwareList { get; set; }
    public IProductIdentifier ProductIdentifier { get; set; }

    public IJ1587ConnectionInformation ConnectionInformation { get; set; }

    /// <summary>
    /// Null items and blank part numbers are skipped, and repeats are dropped by ordinal
    /// comparison. The final OrderBy makes the visiting order irrelevant.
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

        // The downloader and the three Sub lists are visited before the main parts. A downloader
        // "X1" that is also in SubSoftwareList yields only one "X1".
        addPartNumber(Downloader?.PartNumber);
        addSoftware(SubDataList);
        addSoftware(SubSoftwareList);
        addSoftware(SubComplementarySoftwareList);
        addPartNumber(MainSoftware?.PartNumber);
        addPartNumber(MainHardware?.PartNumber);
        addSoftware(DataList);
        addHardware(SubHardwareList);
        addSoftware(ComplementarySoftwareList);

        return result.OrderBy(x => x).ToList();
    }

    public void SetConnectionInformation(IJ1587ConnectionInformation connectionInformation)
    {
        ConnectionInformation = connectionInformation;
    }

    /// <summary>
    /// The Mid value prints in decimal, so value 128 gives "MID 128", and a null Id gives "MID ".
    /// </summary>
    public override string ToString() => $"MID {Id}";
}
