namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The result of a vehicle mode request for one control unit.
/// </summary>
public interface IVehicleModeResult
{
}
