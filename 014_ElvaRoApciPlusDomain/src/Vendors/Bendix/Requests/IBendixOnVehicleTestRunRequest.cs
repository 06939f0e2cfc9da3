/*
 * Describes a Bendix on-vehicle test run set up through connection, fingerprint, physical address
 * and test id. It runs blocking, as a Task with a cancellation token, or in event style, where
 * ProgressChanged and AsyncOpCompleted report back and CancelAsync stops it.
 */
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests;

public interface IBendixOnVehicleTestRunRequest
{
    event EventHandler<BendixTestRunAsyncCompletedArgs> AsyncOpCompleted;
    event EventHandler<ProgressChangedEventArgs> ProgressChanged;

    IConnection Connection { get; set; }
    string Fingerprint { get; set; }
    byte PhysicalAddress { get; set; }
    string TestId { get; set; }

    void CancelAsync();
    IOnVehicleTestRunResults Execute();
    Task<IOnVehicleTestRunResults> ExecuteAsync(CancellationToken cancellationToken);
    void ExecuteAsync(object userState);
}
