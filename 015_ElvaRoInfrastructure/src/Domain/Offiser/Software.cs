/*
 * Identifies a software item by its part number alone.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Software
{
    public string PartNumber { get; set; }
}
