/*
 * Product identity for a vehicle: chassis id, VIN, make, model, product type and a list of
 * per-node inconsistencies.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ProductAggregate;

public interface IProductInformation
{
    /// <summary>
    /// Chassi Identification like GE003156.
    /// </summary>
    public IChassisIdentifier ChassisId { get; }

    public string Vin { get; }

    public string Make { get; }

    public string Model { get; }

    public ProductType ProductType { get; }

    public IReadOnlyList<IInconsistentProductInformation> Inconsistencies { get; }
}
