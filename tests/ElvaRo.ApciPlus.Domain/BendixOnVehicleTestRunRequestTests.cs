/*
 * Runs a Bendix on-vehicle test request in event mode over a device made by
 * ConnectCompletesTests.Device, and expects its completion through AsyncOpCompleted to carry a
 * VendorEcuNotSupportedException, the caller's user state and no results.
 */
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests;
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;
using ElvaRo.ApciPlus.Exceptions;
using Tests.ActorModel;
using Torronix.ApciPlus.Communication;
using Xunit;

namespace Tests.ApciPlusDomain;

public class BendixOnVehicleTestRunRequestTests
{
    [Fact]
    public async Task ExecuteAsync_EventMode_UnitAtAnotherAddress_RaisesAsyncOpCompletedWithTheError()
    {
        var request = new BendixOnVehicleTestRunRequest
        {
            Connection = (IConnection)ConnectCompletesTests.Device.Create(typeof(IConnection)),
            PhysicalAddress = 0x0F,
            TestId = "Bendix_R001",
            Fingerprint = "partner",
        };
        // RunContinuationsAsynchronously keeps the awaiting test off the thread that raises the
        // event.
        var completed = new TaskCompletionSource<BendixTestRunAsyncCompletedArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
        request.AsyncOpCompleted += (_, e) => completed.TrySetResult(e);

        // Not awaited: the outcome is read only from the event, and WaitAsync fails the test after
        // ten seconds.
        request.ExecuteAsync(userState: "state");

        var args = await completed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.IsType<VendorEcuNotSupportedException>(args.Error);
        Assert.Equal("state", args.UserState);
        Assert.Empty(args.OnVehicleTestRunResult);
    }
}
