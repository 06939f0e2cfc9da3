
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class ProductIdentifier
{
    /// <summary>
    /// Gets or sets the chassis number7th character of VIN + Parent vehicle number
    /// </summary>
    public ChassisId ChassisIdentifier { get; set; }

    /// <summary>
    /// The VIN is kept as plain text beside the parsed chassis identifier.
    /// </summary>
    public string Vin { get; set; }
}
