/*
 * Two hardware status flags: whether the device is external, and VBat status.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IHardwareStatus
    {
        bool IsExternalDevice { get; }
        bool VBatStatus { get; }
    }
}
