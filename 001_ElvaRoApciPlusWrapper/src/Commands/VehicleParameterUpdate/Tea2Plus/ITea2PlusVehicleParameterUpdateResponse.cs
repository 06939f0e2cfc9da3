using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;

/// <summary>
/// Inherits the Tea2Plus parameter update contract, so consumers of that type accept it too.
/// </summary>
public interface ITea2PlusVehicleParameterUpdateResponse : ITea2PlusParameterUpdateResponse
{
}
