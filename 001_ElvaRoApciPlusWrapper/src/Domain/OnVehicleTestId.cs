/*
 * Identifies an on-vehicle test by an optional code string.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class OnVehicleTestId : IOnVehicleTestId
{
    public string? Code { get; set; }
}
