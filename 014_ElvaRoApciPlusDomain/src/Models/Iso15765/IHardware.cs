/*
 * Describes hardware by its maximum reset times and DoIP support flag.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IHardware
{
    IMaximumResetTimes MaximumResetTimes { get; }

    bool IsDoipSupported { get; }
}
