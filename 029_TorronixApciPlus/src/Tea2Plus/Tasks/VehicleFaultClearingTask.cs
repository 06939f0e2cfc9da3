/*
 * Clears diagnostic trouble codes through a functional request to the broadcast address. Unless
 * told to skip, it then does a functional reset, a sleep and a second clear. The sub-tasks run in
 * the order they are added to the sequential set. GetResult later finds them again by type and
 * position: the first clear, the reset and the second clear. Progress is based on time, budgeted
 * from the connection's timing parameters plus the sleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  internal class VehicleFaultClearingTask : SequentialTaskSet
  {
    private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(VehicleFaultClearingTask)));

    /// <summary>
    /// When true, only the first clear is queued, and GetResult must not look up the reset or
    /// second clear, because neither exists.
    /// </summary>
    private readonly bool skipResetAndSecondClear;

    internal VehicleFaultClearingTask(IDiagnosticServices appLayer, ushort sa, Dtc groupOfDtc, bool skipResetAndSecondClear, uint sleepTimeAfterResetMs, int priority)
      : base(priority)
    {
      this.skipResetAndSecondClear = skipResetAndSecondClear;
      AddClearingTask(appLayer, sa, groupOfDtc);

      TimingParameters timing = appLayer.GetTiming();
      // Each clear is budgeted the larger of P2Client and P3CanFunctional. For example, P2Client
      // 50 and P3CanFunctional 5000 give a conclusionTime of 5000.
      ulong conclusionTime = (ulong)Math.Max(timing.P2Client, timing.P3CanFunctional);
      ulong maxTime = conclusionTime;

      if (!skipResetAndSecondClear)
      {
        AddResetTask(appLayer, sa);
        maxTime += (ulong)timing.P3CanFunctional;

        AddSleeperTask(sleepTimeAfterResetMs);
        maxTime += sleepTimeAfterResetMs;

        AddClearingTask(appLayer, sa, groupOfDtc);
        maxTime += conclusionTime;
      }
      // The budget is scaled by 1000 for the tracker. With conclusionTime 5000, P3CanFunctional
      // 5000 and a 2000 sleep, the full sequence sums to 17000 and is passed as 17000000.
      ProgressTracker = new TimeProgressTracker(maxTime * 1000);
    }

    private void AddSleeperTask(uint sleepTimeAfterResetMs)
    {
      // The sleep is scaled by the same factor of 1000 that the progress budget uses.
      Sleeper sleeper = new Sleeper(sleepTimeAfterResetMs * 1000u, Priority);
      Add(sleeper);
    }

    private void AddResetTask(IDiagnosticServices appLayer, ushort sa)
    {
      FunctionalResetTask functionalTask = new FunctionalResetTask(appLayer, sa, Priority);
      Add(functionalTask);
    }

    private void AddClearingTask(IDiagnosticServices appLayer, ushort sa, Dtc groupOfDtc)
    {
      ClearDiagnosticInformationTask clearingTask = new ClearDiagnosticInformationTask(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, groupOfDtc, Priority);
      Add(clearingTask);
    }

    public VehicleFaultClearingResults GetResult()
    {
      // A failed set yields no partial results. The first recorded exception is rethrown instead.
      if (State == TaskState.Failed)
      {
        Exception exception = GetFirstException();
        Check.NotNull.Assert(Log, exception, "Task failed but there is no exception.");
        throw exception;
      }

      var firstClearingResult = FirstClearingTask.Results.ToList();

      if (skipResetAndSecondClear)
      {
        return new VehicleFaultClearingResults(firstClearingResult);
      }

      var resetResult = CreateResetResults(ResetTask.NegativeResponseExceptions);

      var secondClearingResult = SecondClearingTask.Results.ToList();

      return new VehicleFaultClearingResults(firstClearingResult, resetResult, secondClearingResult);
    }

    /// <summary>
    /// A null collection gives an empty reset list. Otherwise each negative response becomes a
    /// FaultClearingResult keyed by its source address.
    /// </summary>
    private static IEnumerable<FaultClearingResult> CreateResetResults(Iso14229NegativeResponseExceptions errors)
    {
      if (errors == null)
      {
        return new List<FaultClearingResult>();
      }

      return errors.NegativeResponses.Select(exception => new FaultClearingResult(new Tea2PlusNodeId(exception.SA), exception));
    }

    private ClearDiagnosticInformationTask FirstClearingTask
    {
      get
      {
        return TasksOfType<ClearDiagnosticInformationTask>().First();
      }
    }

    private EcuResetTask ResetTask
    {
      get
      {
        return TasksOfType<FunctionalResetTask>().First().EcuResetTask;
      }
    }

    /// <summary>
    /// This depends on the order of Add. The first clear precedes the reset, so Skip(1).First picks
    /// the second clear. It throws if the second clear was never added.
    /// </summary>
    private ClearDiagnosticInformationTask SecondClearingTask
    {
      get
      {
        return TasksOfType<ClearDiagnosticInformationTask>().Skip(1).First();
      }
    }

    public override Torronix.ApciPlus.Architecture.Tasks.Progress GetProgress()
    {
      return new Progress((int)GetProgressPercentage());
    }
  }
}
