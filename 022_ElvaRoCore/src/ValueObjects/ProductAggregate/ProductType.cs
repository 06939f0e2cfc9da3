namespace ElvaRo.Core.ValueObjects.ProductAggregate;

/// <summary>
/// The product type of the vehicle.
/// </summary>
public enum ProductType
{
    /// <summary>
    /// This means that the chassi Id is not found in ECU database or is not compatible with any product type.
    /// Used when the vehicle belongs to a fleet.
    /// </summary>
    Unidentified = 0,
    /// <summary>
    /// This product type is compatible with technology version 1, using AF number.
    /// </summary>
    Tea2PlusT1 = 1,
    /// <summary>
    /// This product type is compatible with technology version 2, using Doid.
    /// </summary>
    Tea2PlusT2 = 2, 
    /// <summary>
    /// This product type is compatible with technology version 3, using DoipEid and Doid.
    /// </summary>
    Tea2PlusT3 = 3,
    /// <summary>
    /// This product type is an offline only version of T1. 
    /// Used when no communication can be initialized with the vehicle.
    /// This product type is not applicable for any online/cloud based solution.
    /// </summary>
    Tea2 = 4,
    /// <summary>
    /// Used when the chassi Id is in the bridge plan but without the domain Volvogroup.
    /// </summary>
    Tea2BridgePlan = 5, 
    /// <summary>
    /// Used when the chassi Id is not in the bridge plan and without the domain Volvogroup.
    /// </summary>
    NonTorronixGroup = 6, 
    /// <summary>
    /// Product type for vehicle brands Standalone (vehiclemaker domain id), or any different brand.
    /// Vehiclemaker/Rac is integration of vehicle in support tools. The owner will not contact torronix help desk. 
    /// </summary>
    Standalone = 7, 
    /// <summary>
    /// Product type for vehicle brands Standalone (vehiclemaker domain id), or any different brand, that is marked as bridgeplan.
    /// </summary>
    StandAloneNonTorronixGroup = 8
}
