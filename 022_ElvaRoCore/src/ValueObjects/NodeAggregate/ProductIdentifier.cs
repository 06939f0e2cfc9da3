/*
 * Product identity made of a chassis identifier, VIN and Make. The parameterless constructor
 * leaves all three null, and the other assigns the chassis identifier and VIN.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class ProductIdentifier : ValueObjectBase<ProductIdentifier, IProductIdentifier>, IProductIdentifier
{
    public ProductIdentifier()
    {
    }

    public ProductIdentifier(IChassisIdentifier chassisIdentifier, string vin, string make = null,
        string model = null)
    {
        ChassisIdentifier = chassisIdentifier;
        Vin = vin;
    }

    public IChassisIdentifier ChassisIdentifier { get; set; }

    public string Vin { get; set; }

    public string Make { get; set; }
}
