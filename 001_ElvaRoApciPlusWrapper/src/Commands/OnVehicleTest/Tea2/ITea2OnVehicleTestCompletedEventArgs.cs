/*
 * Gives a completed on-vehicle test's raw data and response code.
 */
namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

internal interface ITea2OnVehicleTestCompletedEventArgs
{
    byte[] Data { get; }
    byte ResponseCode { get; }
}
