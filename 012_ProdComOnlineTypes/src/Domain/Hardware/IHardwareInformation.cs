/*
 * Read-only, equatable view of a hardware part: its part number, its reset time limits and DoIP
 * support.
 */
namespace ProdComOnline.Types.Domain.Hardware
{
  public interface IHardwareInformation : IEquatable<IHardwareInformation>
  {
    string Partnumber { get; }

    IMaximumResetTimes MaximumResetTimes { get; }

    bool IsDoipSupported { get; }
  }
}
