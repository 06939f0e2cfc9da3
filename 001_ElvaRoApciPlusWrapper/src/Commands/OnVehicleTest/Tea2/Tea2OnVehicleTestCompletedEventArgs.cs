/*
 * Carries a Tea2 test outcome: the data constructor stores the response code and any output bytes,
 * while the exception constructor leaves ResponseCode at 0 and Data null.
 */
using System.ComponentModel;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

internal class Tea2OnVehicleTestCompletedEventArgs : AsyncCompletedEventArgs, ITea2OnVehicleTestCompletedEventArgs
{
    public Tea2OnVehicleTestCompletedEventArgs(bool cancelled, object userState, byte responseCode, byte[] data = null)
        : base(null, cancelled, userState)
    {
        this.ResponseCode = responseCode;
        this.Data = data;
    }

    public Tea2OnVehicleTestCompletedEventArgs(bool cancelled, object userState, Exception exception)
        : base(exception, cancelled, userState)
    {
    }

    public byte ResponseCode { get; }
    public byte[] Data { get; }
}
