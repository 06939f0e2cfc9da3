/*
 * Value object pairing a hardware item's serial number and part number, both settable.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class Hardware : ValueObjectBase<Hardware, IHardware>, IHardware
{
    public string SerialNumber { get; set; }
    public string PartNumber { get; set; }
}
