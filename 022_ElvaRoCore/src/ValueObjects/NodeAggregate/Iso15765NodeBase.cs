/*
 * Shared state for ISO 15765 nodes: physical address, optional name, bootloaders, software and
 * hardware parts, product identity, reset times, DoIP flags, and connection information of the
 * generic type. AllPartNumbers gathers part numbers from all those parts into one sorted distinct
 * list. ToString renders the address and name.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public abstract class Iso15765NodeBase<TConnectionInformation> : ValueObjectBase<Iso15765NodeBase<TConnectionInformation>,
        IIso15765Node<TConnectionInformation>, INode>, IIso15765Node<TConnectionInformation>
    where TConnectionInformation : ArchitectureAggregate.IIso15765ConnectionInformation
{
    public ushort PhysicalAddress { get; set; }

    public INodeName NodeName { get; set; }

    public ISoftware PrimaryBootloader { get; set; }

    public ISoftware SecondaryBootloader { get; set; }

    public IReadOnlyList<ISoftware> DataPatchList { get; set; }

    public ISoftware MainSoftware { get; set; }

    public IHardware MainHardware { get; set; }

    public IReadOnlyList<ISoftware> DataList { get; set; }

    public IReadOnlyList<IHardware> SubHardwareList { get; set; }

    public IReadOnlyList<ISoftware> ComplementarySoftwareList { get; set; }

    public IProductIdentifier ProductIdentifier { get; set; }

    public IIso15765NodeId Id { get; set; }

    public IMaximumResetTimes MaximumResetTimes { get; set; }

    public TConnectionInformation ConnectionInformation { get; set; }

    public bool IsDoipSupported { get; set; }

    public bool IsDoipPresent { get; set; }

    /// <summary>
    /// Visits the bootloaders, data patches, main software and hardware, data, sub-hardware and
    /// complementary software. Null items and blank part numbers are skipped. Duplicates are
    /// dropped by ordinal comparison, so "p1" and "P1" both stay.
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

        void addSoftware(IEnumerable<ISoftware> items)
        {
            foreach (var item in items.ToEmptyIfNull())
            {
                if (item != null)
                {
                    addPartNumber(item.PartNumber);
                }
            }
        }

        void addHardware(IEnumerable<IHardware> items)
        {
            foreach (var item in items.ToEmptyIfNull())
            {
                if (item != null)
                {
                    addPartNumber(item.PartNumber);
                }
            }
        }

        addPartNumber(PrimaryBootloader?.PartNumber);
        addPartNumber(SecondaryBootloader?.PartNumber);
        addSoftware(DataPatchList);
        addPartNumber(MainSoftware?.PartNumber);
        addPartNumber(MainHardware?.PartNumber);
        addSoftware(DataList);
        addHardware(SubHardwareList);
        addSoftware(ComplementarySoftwareList);

        // Visiting order does not matter because the result is re-sorted with the default string
        // comparer. For example, main software "B2" and data list ["A1", "B2", " "] give ["A1",
        // "B2"].
        return result.OrderBy(x => x).ToList();
    }

    public void SetConnectionInformation(TConnectionInformation connectionInformation)
    {
        ConnectionInformation = connectionInformation;
    }

    /// <summary>
    /// The address prints in lowercase hex with at least two digits, and a null name prints
    /// nothing. Address 10 with name 18.1.0 gives "[0x0a:18.1.0]".
    /// </summary>
    public override string ToString() => $"[0x{PhysicalAddress:x2}:{NodeName}]";
}
