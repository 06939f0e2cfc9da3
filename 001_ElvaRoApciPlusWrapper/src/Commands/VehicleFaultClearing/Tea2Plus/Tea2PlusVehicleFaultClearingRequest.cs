using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;

/// <summary>
/// Represents a specific request for clearing new fault codes in a Vehicle using the Tea2+ communication protocol.
/// </summary>
/// <remarks>
/// This class provides all necessary information to perform a Tea2+-specific fault clearing.
/// It includes the Connection details and the fault Filter.
///
/// Use this class when you need to clear faults for a vehicle that use Tea2+ communication protocol.
/// </remarks>
public class Tea2PlusVehicleFaultClearingRequest : IRequest<ITea2PlusVehicleFaultClearingResponse>
{
    /// <summary>
    /// Gets or sets the connection used for the fault clearing operation.
    /// </summary>
    public required IConnection Connection { get; set; }

    /// <summary>
    /// Gets or sets the filter used to define fault encoding.
    /// </summary>
    public required IFaultFilter Filter { get; set; }
}
