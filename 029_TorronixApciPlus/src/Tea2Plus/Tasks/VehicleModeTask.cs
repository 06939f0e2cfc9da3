/*
 * Reads the vehicleMode data identifier from every node that answers a functional
 * ReadDataByIdentifier sent to the broadcast address, and turns each answer into a
 * VehicleModeResult. The set holds one read task. PopProgressItems converts the confirms popped
 * from that task, while GetResult reads the task's full confirm collections once the set has
 * completed. ExtractResults serves both paths and maps positive and negative confirms alike, so
 * nodes that reject the request still appear, with NotAvailable and their exception.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using SequentialTaskSet = Torronix.ApciPlus.Architecture.Tasks.SequentialTaskSet;
using TaskState = Torronix.ApciPlus.Architecture.Tasks.TaskState;
using TimeProgressTracker = Torronix.ApciPlus.Architecture.Tasks.TimeProgressTracker;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// Reads VehicleMode
  /// </summary>
  /// <remarks>See COREPROD-305 for more information about the pattern used when creating this task</remarks>
  internal class VehicleModeTask : SequentialTaskSet
  {
    private const DataIdentifier VehicleModeDid = DataIdentifier.vehicleMode;


    internal VehicleModeTask(IDiagnosticServices appLayer, ushort sa, int priority)
      : base(priority)
    {
      // See COREPROD-305 description part C:
      // When only DID vehicleMode is used, negative response should be handled as 0x0 response (will be handled by task).
      ReadDataByIdentifierTask vehicleModeTask =
        new ReadDataByIdentifierTask(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional,
                                     new List<ushort>() { (ushort)VehicleModeDid }, priority);
      Add(vehicleModeTask);

      // The task is supposed to conclude within this time period
      ProgressTracker = new TimeProgressTracker((ulong)appLayer.GetTiming().P2Client * 1000);
    }

    public override Progress GetProgress()
    {
      return new Progress((int)GetProgressPercentage());
    }

    public override object PopProgressItems()
    {
      var readTask = FirstOfType<ReadDataByIdentifierTask>();

      var results = ExtractResults(readTask.PopPositiveConfirms(), readTask.PopNegativeConfirms());
      // Null rather than an empty list is returned when no confirms were popped.
      return results.Count > 0 ? results : null;
    }

    /// <summary>
    /// Conclude method for current task.
    /// </summary>
    /// <returns>Complete result of the asynchronously operation.</returns>
    public VehicleModeResults GetResult()
    {
      if (State == TaskState.Failed)
      {
        Exception e = GetFirstException();
        AssertNotNull(e);
        throw e;
      }

      // Any state other than Completed or Failed, such as still running, returns null instead of
      // partial results.
      if (State != TaskState.Completed)
      {
        return null;
      }

      var readTask = FirstOfType<ReadDataByIdentifierTask>();

      var results = ExtractResults(readTask.PositiveConfirms, readTask.NegativeConfirms);
      return new VehicleModeResults(results);
    }

    private static List<VehicleModeResult> ExtractResults(IEnumerable<ConfirmParams> okResults, IEnumerable<Iso14229NegativeResponseException> negativeResults)
    {
      var results = new List<VehicleModeResult>();

      if (okResults != null)
      {
        foreach (var result in okResults)
        {
          var sa = new Tea2PlusNodeId(result.AddressInfo.SA);

          // A valid record is exactly three bytes: two bytes of data identifier, then one byte of
          // mode.
          byte[] data = result.DataRecord;
          VehicleModeValue vehicleMode = VehicleModeValue.NotAvailable;
          Exception exception = null;

          // A record of any other length, for example two bytes, keeps NotAvailable and carries a
          // DidDataException.
          if (data.Length != 3)
          {
            exception = new DidDataException((ushort)VehicleModeDid, data, 0,
              "Unexpected data length. Expected length: 3.");
          }
          else
          {
            // The bytes are combined high byte first, so data bytes 0x12 and 0x34 give identifier
            // 0x1234.
            var did = (DataIdentifier)((data[0] << 8) | data[1]);
            if (did != VehicleModeDid)
            {
              exception = new DidDataException((ushort)did, data, 2,
                string.Format("Unexpected DID. Expected DID: {0} (0x{1:x4}).", VehicleModeDid,
                  (ushort)VehicleModeDid));
            }
            else
            {
              // The third byte is cast straight to VehicleModeValue, so a byte with no named
              // member passes through as its numeric value.
              vehicleMode = (VehicleModeValue)data[2];
            }
          }

          VehicleModeResult vehicleModeResult = new VehicleModeResult(sa, vehicleMode, exception);
          results.Add(vehicleModeResult);
        }
      }

      if (negativeResults != null)
      {
        // Each negative response becomes a NotAvailable result for its source address, so nodes
        // that reject the request are listed next to the nodes that answered.
        foreach (var exception in negativeResults)
        {
          VehicleModeResult vehicleModeResult = new VehicleModeResult(new Tea2PlusNodeId(exception.SA), VehicleModeValue.NotAvailable, exception);
          results.Add(vehicleModeResult);
        }
      }

      return results;
    }
  }
}
