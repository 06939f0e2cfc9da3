/*
 * Internal record of two hardware flags: external device and VBat status.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

internal class HardwareStatus : IHardwareStatus
{
    public bool IsExternalDevice { get; set; }

    public bool VBatStatus { get; set; }
}
