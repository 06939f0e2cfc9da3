/*
 * Performs input/output control of one parameter on one node as a chain of subtasks, added in
 * order. The chain switches to the extended diagnostic session, enters security when the DID's
 * read/write access level is non-zero, and sends the control request built from the parameter's
 * current value. It then leaves security and returns to the default session. Each security task
 * gets its data through a bridge that looks up the node's part number and access level in a data
 * task's dictionary. After completion, GetResult validates the returned control status record and
 * stores it, minus its first byte, in a clone of the parameter's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
   #region ParameterControlTask

   class ParameterControlTask : SequentialTaskSet
   {
      private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterControlTask)));
      private readonly InputOutputControlTask inputOutputControlTask;
      private Architecture.ValueRecord.IValueRecord output;
      private Tea2PlusParameter inputOutput;
      private ControlAction controlAction;
      private Tea2PlusNode node;

      public ParameterControlTask
      (
         IDiagnosticServices appLayer,
         ushort sa,
         Tea2PlusNode node,
         Tea2PlusParameter inputOutput,
         ControlAction controlAction,
         ISecuritySource securitySource,
         Fingerprint fingerprint,
         int priority
      )
         : base(priority)
      {
         // Stays null when the parameter carries no value, so the control request is then built
         // without a control record.
         byte[] controlRecord = null;

         this.output = inputOutput.Value;
         this.inputOutput = inputOutput;
         this.controlAction = controlAction;
         this.node = node;

         if (inputOutput.Value != null)
         {
            // Puts the value into the DID's byte order before its bytes are taken as the control
            // record.
            DataLayout actualLayout = new DataLayout(inputOutput.ParameterBinding.GetDIDBinding().IsBigEndian);
            ((Tea2PlusValueRecord)inputOutput.Value).ChangeDataLayout(actualLayout);
            controlRecord = ((Tea2PlusValueRecord)inputOutput.Value).GetData(out actualLayout);
         }

         {
            // The extended session is added first, and a switch back to the default session is
            // added as the last step.
            CoordinatedSessionControlTask task =
               new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress,
                                                 TAType.Physical, false, SessionType.ExtendedDiagnosticSession, priority);
            Add(task);
         }

         bool requiresSecurityControl = false;

         // A non-zero access level on the DID binding means security steps are added around the
         // control request.
         if (this.inputOutput.ParameterBinding.GetDIDBinding().ReadWriteAccessLevel != 0)
         {
            requiresSecurityControl = true;

            if (securitySource != null)
            {
               SecurityDataTask dataTask = new SecurityDataTask(securitySource, node, priority);
               Add(dataTask);
               CoordinatedSecurityControlTask securityTask = new CoordinatedSecurityControlTask
               (
                  null, appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false,
                  this.inputOutput.ParameterBinding.GetDIDBinding().ReadWriteAccessLevel,
                  SecurityMode.Enter, fingerprint,
                  new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }, priority);
               // The bridge is added between the data task and the security task it feeds. It
               // copies the looked-up security data across through TransferSecurityData.
               Add(new Architecture.Tasks.Bridge<SecurityDataTask, CoordinatedSecurityControlTask>
               (
                  dataTask, securityTask, TransferSecurityData));
               Add(securityTask);
            }
         }

         ushort did = inputOutput.ParameterBinding.GetDIDBinding().DataIdentifier;
         inputOutputControlTask =
            new InputOutputControlTask(appLayer, sa, node.Id.PhysicalAddress,
                                       TAType.Physical, did, controlAction, controlRecord, priority);
            
         Add(inputOutputControlTask);

         if (requiresSecurityControl)
         {
            SecurityDataTask dataTask = new SecurityDataTask(securitySource, node, priority);
            Add(dataTask);
            CoordinatedSecurityControlTask task = new CoordinatedSecurityControlTask
            (
               null, appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false,
               this.inputOutput.ParameterBinding.GetDIDBinding().ReadWriteAccessLevel,
               SecurityMode.Leave, fingerprint,
               new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }, priority);
            Add(new Architecture.Tasks.Bridge<SecurityDataTask, CoordinatedSecurityControlTask>
            (
               dataTask, task, TransferSecurityData));
            Add(task);
         }

         {
            CoordinatedSessionControlTask task =
               new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress,
                                                 TAType.Physical, false, SessionType.DefaultSession, priority);
            Add(task);
         }
      }

      private void TransferSecurityData(SecurityDataTask from, CoordinatedSecurityControlTask to)
      {
         // Looks up the security data first by the node's part number and then by the DID's access
         // level. A miss at either level throws a SecurityDataMissingException, logged as fatal.
         IDictionary<string, LevelSecurityData> source = from.GetResult();

         Architecture.ValueRecord.IDIDParameterBinding did = inputOutput.ParameterBinding.GetDIDBinding();

         if (source.TryGetValue(node.MswPartnumber, out LevelSecurityData data) &&
             (data.Contains(did.ReadWriteAccessLevel)))
         {
            to.SecurityData = data[did.ReadWriteAccessLevel];
         }
         else
         {
            throw log.Fatal
            (
               new SecurityDataMissingException
               (
                  AccessOperation.ParameterControl,
                  did.DataIdentifier,
                  did.ReadWriteAccessLevel,
                  node.MswPartnumber,
                  node.Id
               )
            );
         }
      }

      public ParameterControlResults GetResult()
      {
         // Returns null while the sequence has not completed. A failed sequence rethrows its first
         // exception instead.
         if (!ValidateTaskCompleted())
            return null;

         // Null when the parameter has no value; the result then carries a null value and no data
         // is set.
         Tea2PlusValueRecord retrieved = (Tea2PlusValueRecord)(output?.Clone());

         byte[] controlStatusRecord = GetOutData(inputOutputControlTask);

         // Validation throws on a bad record, so SetData below only receives a record that passed
         // those checks.
         ValidateDataRecord();

         DataLayout activeLayout =
            new DataLayout(inputOutput.ParameterBinding.GetDIDBinding().IsBigEndian);
         // Example: a 3-byte response whose first byte matches the control action leaves 2 data
         // bytes. These must equal DataSize and are stored in the DID's byte order.
         if (retrieved != null)
            retrieved.SetData(controlStatusRecord, activeLayout);

         ParameterControlResult parameterControlResult =
            new ParameterControlResult(inputOutput.Id, retrieved);

         ParameterControlResults parameterControlResults =
            new ParameterControlResults(new List<ParameterControlResult>(new ParameterControlResult[]{parameterControlResult}));

         return parameterControlResults;
      }

      /// <summary>
      /// The checks run in order and the first failure throws. They catch a missing record, an
      /// empty payload when a value is expected, a first byte that differs from the requested
      /// control action, and a payload length that differs from the value's DataSize.
      /// </summary>
      private void ValidateDataRecord()
      {
         Tea2PlusValueRecord retrieved = (Tea2PlusValueRecord)(output?.Clone());

         byte[] controlStatusRecord = GetOutData(inputOutputControlTask);
         // Null here means the task's control status record itself was empty, since GetOutData
         // returns null only in that case.
         if (controlStatusRecord == null)
         {
            throw log.Error(new IoControlStatusRecordNullException(inputOutput.Id.Code));
         }
         else if (retrieved != null && controlStatusRecord.Length == 0)
         {
            throw log.Error(new IoControlStatusRecordLengthException(inputOutput.Id.Code, (ushort)(retrieved.DataSize), 0));
         }
         else if ((byte)(controlAction) !=
                  inputOutputControlTask.ControlStatusRecord[0])
         {
            // Reached only with a non-empty record, so index 0 exists when the first byte is
            // compared with the requested control action.
            throw log.Error(new InvalidIoParameterControlException(inputOutput.Id.Code,
                                                                   (byte)(controlAction),
                                                                   inputOutputControlTask.ControlStatusRecord[0]));
         }
         else if (retrieved != null &&
                  controlStatusRecord.Length != retrieved.DataSize)
         {
            // Skipped when the parameter has no value, so any payload length is then accepted.
            throw log.Error(new IoControlStatusRecordLengthException(inputOutput.Id.Code,
                                                                     (ushort)(retrieved.DataSize),
                                                                     (ushort)(controlStatusRecord.Length)));
         }
      }

      /// <summary>
      /// Drops the record's first byte, the one compared with the control action, and returns the
      /// rest. An empty record gives null, and a one-byte record gives an empty array.
      /// </summary>
      static byte[] GetOutData(InputOutputControlTask task)
      {
         byte[] outData = null;

         if (task.ControlStatusRecord.Length != 0)
         {
            outData = new byte[task.ControlStatusRecord.Length - 1];
            Array.Copy(task.ControlStatusRecord, 1, outData, 0, outData.Length);
         }

         return outData;
      }

      private bool ValidateTaskCompleted()
      {
         if (State == TaskState.Failed)
         {
            Exception exception = GetFirstException();
            Check.NotNull.Assert(log, exception, "Task failed but there is no exception.");
            throw exception;
         }

         // Any state other than Completed or Failed, such as a sequence still running, yields
         // false.
         return State == TaskState.Completed;
      }
   }
   #endregion

}
