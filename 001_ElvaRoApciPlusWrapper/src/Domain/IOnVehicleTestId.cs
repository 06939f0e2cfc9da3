/*
 * Identifies an on-vehicle test by its code string.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IOnVehicleTestId
    {
        string Code { get; }
    }
}
