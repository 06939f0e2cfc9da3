/*
 * Runs a security-access task against one node over its connection and records timing on a time
 * monitor shared by every instance. The constructor registers the monitor's points and
 * measurements once through InitMonitoring. Initialize clocks a start point, runs GotoSecurity and
 * clocks the end, while Terminate only records an empty interval. GotoSecurity checks the level,
 * builds the task through Helper and drives it to completion, rethrowing the task's failure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Securities
{
   internal class NodeSecurityTarget : ISecurityTarget
   {
      private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(NodeSecurityTarget)));

      readonly IConnection connection;
      readonly Tea2PlusNodeId nodeId;
      readonly Tea2PlusNode node;
      readonly ushort SA;
      private readonly CancellationToken _cancellationToken;

      private const string InitializationName = "Node security, Initialize";
      private const string TerminationName = "Node security, Terminate";
      /// <summary>
      /// Point and measurement indices on the shared monitor. They are static, so every instance
      /// writes to the same slots, and they stay 0 until InitMonitoring runs with a monitor
      /// present.
      /// </summary>
      private static int initializationStart = 0;
      private static int initializationEnd = 0;
      private static int initialization = 0;
      private static int terminationStart = 0;
      private static int terminationEnd = 0;
      private static int termination = 0;
      private static TaskDriver<object>.Monitoring driverMonitoring = default;

      internal static TimeMonitor Monitor = null;
      /// <summary>
      /// SecurityManager assigns Monitor and clears this flag, so the next target constructed
      /// registers its slots on the new monitor.
      /// </summary>
      internal static bool isMonitoringInitialized = false;

      public NodeSecurityTarget(ushort SA, IConnection connection, Tea2PlusNodeId nodeId, Tea2PlusNode node, int priority)
         : this(SA, connection, nodeId, node, priority, CancellationToken.None)
      {
      }

      public NodeSecurityTarget(ushort SA, IConnection connection, Tea2PlusNodeId nodeId, Tea2PlusNode node, int priority, CancellationToken cancellationToken)
      {
         InitMonitoring();
         this.connection = connection;
         this.nodeId = nodeId;
         this.node = node;
         this.SA = SA;
         _cancellationToken = cancellationToken;
      }

      private static void InitMonitoring()
      {
         // With no monitor the method returns without setting the flag, so a construction after
         // Monitor is assigned still registers the slots.
         if (isMonitoringInitialized || Monitor == null)
         {
            return;
         }
         isMonitoringInitialized = true;
         // New indices go right after the existing ones. Example: with 10 points and 3
         // measurements, initialization uses points 10 and 11, termination uses 12 and 13, and the
         // measurements are 3 and 4; Extend(4, 2) matches those counts.
         int noOfPoints = Monitor.NoOfPoints;
         initializationStart = noOfPoints++;
         initializationEnd = noOfPoints++;
         terminationStart = noOfPoints++;
         terminationEnd = noOfPoints;
         noOfPoints = Monitor.NoOfMeasurements;
         initialization = noOfPoints++;
         termination = noOfPoints;
         Monitor.Extend(4, 2);
         Monitor.SetName(initialization, InitializationName, initializationStart, initializationEnd);
         Monitor.SetName(termination, TerminationName, terminationStart, terminationEnd);
         driverMonitoring = TaskDriver<object>.AddMonitoring(Monitor);
      }

      private static void Clock(int point)
      {
         if (Monitor != null && Monitor.IsOn)
         {
            Monitor.Clock(point);
         }
      }

      private static void AddMeasurement(int measurement, int start, int end)
      {
         if (Monitor != null && Monitor.IsOn)
         {
            Monitor.Add(measurement, start, end);
         }
      }

      void GotoSecurity(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids, int priority)
      {
         // The byte is cast to SecurityAccessLevel and must be a defined member; otherwise an
         // AccessLevelNotSupportedException is logged and thrown before any communication.
         if (!Enum.IsDefined((SecurityAccessLevel)securityLevel))
         {
            throw log.Error(new AccessLevelNotSupportedException(securityLevel));
         }

         IDiagnosticServices diagnosticServices = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);

         // Levels 0x0B, 0x0D, 0x0F and 0x11 run with useTestOrigin false; every other defined
         // level runs with it true.
         bool useTestOrigin = !(securityLevel == 0x0B || securityLevel == 0x0D || securityLevel == 0x0F || securityLevel == 0x11);

         SecurityTask securityTask = Helper.CreateSecurityTask(diagnosticServices, SA, node.Id.PhysicalAddress, securityData, fingerprint, dids, priority, useTestOrigin);
         securityTask.TimeMonitor = Monitor;
         using (TaskDriver taskDriver = new TaskDriver(securityTask, _cancellationToken))
         {
            // Manual setup is switched on before SetupMonitoring, so the driver uses the shared
            // driverMonitoring created in InitMonitoring.
            taskDriver.ManualMonitorSetup = true;
            taskDriver.SetupMonitoring(driverMonitoring);
            taskDriver.Execute();
            // A task that did not reach Completed becomes an exception: its own Exception first,
            // then GetFirstException, then a generic one. The using block disposes the driver on
            // every path.
            if (securityTask.State != TaskState.Completed)
            {
               if (securityTask.Exception != null)
               {
                  throw securityTask.Exception;
               }
               else
               {
                  Exception firstException = securityTask.GetFirstException();
                  if (firstException != null)
                  {
                     throw firstException;
                  }
                  else
                  {
                     throw new Exception("Unknown reason for Security task to fail.");
                  }
               }
            }
         }
      }

      public void Initialize(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids, int priority)
      {
         // If GotoSecurity throws, the end point and the measurement are skipped, so only
         // successful initializations are measured.
         Clock(initializationStart);
         GotoSecurity(securityData, securityLevel, fingerprint, dids, priority);
         Clock(initializationEnd);
         AddMeasurement(initialization, initializationStart, initializationEnd);
      }

      public void Terminate(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids, int priority)
      {
         // Both points are clocked back to back, so the termination measurement covers an interval
         // with no work in it.
         Clock(terminationStart);
         //Nothing to terminate in Security
         Clock(terminationEnd);
         AddMeasurement(termination, terminationStart, terminationEnd);
      }
   }
}
