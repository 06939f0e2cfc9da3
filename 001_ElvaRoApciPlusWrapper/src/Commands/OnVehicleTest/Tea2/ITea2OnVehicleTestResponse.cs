/*
 * On-vehicle test response adding an optional response code and value record.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

public interface ITea2OnVehicleTestResponse : IOnVehicleTestResponse
{
    byte? ResponseCode { get; }
    IValueRecord? Value { get; }
}
