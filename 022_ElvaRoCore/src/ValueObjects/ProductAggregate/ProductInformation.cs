/*
 * Immutable product description made of a chassis identifier, a VIN, a make, a model, a product
 * type and an optional list of inconsistencies. Six constructors each fill a different subset of
 * these, and everything a constructor skips keeps its default: strings stay null despite their
 * non-null annotation, and ProductType keeps the default enum value. ToString lists only the
 * values that are set, but it always includes ProductType.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ProductAggregate;

public class ProductInformation : ValueObjectBase<ProductInformation, IProductInformation>, IProductInformation
{
    public IChassisIdentifier? ChassisId { get; }

    public string Vin { get; }

    public string Make { get; }

    public string Model { get; }

    public ProductType ProductType { get; }

    public IReadOnlyList<IInconsistentProductInformation>? Inconsistencies { get; }

    public ProductInformation(IChassisIdentifier? chassisId, string vin, string make, string model,
        ProductType productType, IReadOnlyList<IInconsistentProductInformation>? inconsistencies)
    {
        ChassisId = chassisId;

        Vin = vin;

        Make = make;

        Model = model;

        ProductType = productType;

        Inconsistencies = inconsistencies;
    }

    /// <summary>
    /// Same as the first constructor without a product type, so ProductType keeps its default
    /// value.
    /// </summary>
    public ProductInformation(IChassisIdentifier? chassisId, string vin, string make, string model,
        IReadOnlyList<IInconsistentProductInformation>? inconsistencies)
    {
        ChassisId = chassisId;

        Vin = vin;

        Make = make;

        Model = model;

        Inconsistencies = inconsistencies;
    }

    /// <summary>
    /// Sets only the chassis identifier, so Vin, Make and Model stay null.
    /// </summary>
    public ProductInformation(IChassisIdentifier? chassisId)
    {
        ChassisId = chassisId;
    }

    /// <summary>
    /// A null productType leaves ProductType at its default value instead of assigning one.
    /// </summary>
    public ProductInformation(string vin, string make, string model, ProductType? productType = null)
    {
        Vin = vin;

        Make = make;

        Model = model;

        if (productType.HasValue)
        {
            ProductType = productType.Value;
        }
    }

    public ProductInformation(IChassisIdentifier? chassisId, string vin, string make)
    {
        ChassisId = chassisId;

        Vin = vin;

        Make = make;
    }

    /// <summary>
    /// Sets only the type and the inconsistencies, so the chassis identifier and all three strings
    /// stay null.
    /// </summary>
    public ProductInformation(ProductType productType, IReadOnlyList<IInconsistentProductInformation>? inconsistencies)
    {
        ProductType = productType;

        Inconsistencies = inconsistencies;
    }

    public override string ToString()
    {
        List<string> properties = new List<string>();

        if (ChassisId != null)
            properties.Add($"Chassis ID = '{ChassisId}'");

        // Null or empty strings are skipped, but ProductType below is always printed, even at its
        // default value.
        if (!string.IsNullOrEmpty(Vin))
            properties.Add($"VIN = '{Vin}'");

        if (!string.IsNullOrEmpty(Make))
            properties.Add($"Make = '{Make}'");

        if (!string.IsNullOrEmpty(Model))
            properties.Add($"Model = '{Model}'");

        properties.Add($"ProductType = '{ProductType}'");

        if (Inconsistencies != null)
        {
            // Each inconsistency adds its own entry through its ToString, so two inconsistencies
            // give two Inconsistency pairs.
            foreach (IInconsistentProductInformation item in Inconsistencies)
            {
                properties.Add($"Inconsistency = '{item}'");
            }
        }

        return string.Join(", ", properties);
    }
}
