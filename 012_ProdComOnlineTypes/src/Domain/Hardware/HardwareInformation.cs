/*
 * Holds a hardware part number, a DoIP support flag and reset time limits, serialized with
 * Newtonsoft; equality members come from ValueObjectBase.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Hardware;

public class HardwareInformation : ValueObjectBase<HardwareInformation, IHardwareInformation>, IHardwareInformation
{
  public required string Partnumber { get; set; }

  public bool IsDoipSupported { get; set; }

  /// <summary>
  /// The converter lets Newtonsoft fill this interface-typed property, which it cannot construct on
  /// its own.
  /// </summary>
  [JsonConverter(typeof(MaximumResetTimesConverter))]
  public required IMaximumResetTimes MaximumResetTimes { get; set; }
}
