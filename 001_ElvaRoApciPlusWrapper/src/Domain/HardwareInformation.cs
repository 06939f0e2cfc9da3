/*
 * Reports optional maximum reset times and whether DoIP is supported.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class HardwareInformation : IHardwareInformation
{
    public IMaximumResetTimes? MaximumResetTimes { get; set; }

    public bool IsDoipSupported { get; set; }
}
