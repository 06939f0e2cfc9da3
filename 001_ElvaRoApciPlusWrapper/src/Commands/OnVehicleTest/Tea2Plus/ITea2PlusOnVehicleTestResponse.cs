using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;

/// <summary>
/// Shares IOnVehicleTestResponse with the Tea2 variant, but results here are a list.
/// </summary>
public interface ITea2PlusOnVehicleTestResponse : IOnVehicleTestResponse
{
    /// <summary>
    /// Contains the results from requesting an on-vehicle test
    /// </summary>
    IReadOnlyList<IOnVehicleTest> OnVehicleTestRequestResults { get; }
}
