/*
 * Part number and serial number identifying one hardware item.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Hardware
{
    public string PartNumber { get; set; }

    public string SerialNumber { get; set; }
}
