/*
 * Base for session targets that move one or more nodes between the extended and the default
 * diagnostic session. It does this by running a DiagnosticSessionControlTask through a TaskDriver.
 * Timing is recorded on a TimeMonitor held in static fields, so all targets share the same point
 * and measurement indices. Those indices are reserved once, on the first construction after
 * SessionManager has set the monitor and cleared the flag. Initialize enters the extended session
 * and Terminate returns to the default one, and each call clocks its own start and end points. A
 * failed session change is rethrown as the task's exception.
 */
using System;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Task = System.Threading.Tasks.Task;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

abstract class SessionTarget : ISessionTarget
{
    internal readonly IConnection connection;
    private readonly TAType taType;

    /// <summary>
    /// Shared by all targets; SessionManager assigns it before any target is constructed.
    /// </summary>
    internal static TimeMonitor Monitor;
    internal static bool isMonitoringInitialized;

    private const string InitializationName = "Node session, Initialize";
    private const string TerminationName = "Node session, Terminate";
    /// <summary>
    /// Indices into Monitor reserved by InitMonitoring; they stay zero until it has run.
    /// </summary>
    private static int initializationStart;
    private static int initializationEnd;
    private static int initialization;
    private static int terminationStart;
    private static int terminationEnd;
    private static int termination;

    private static TaskDriver<Object>.Monitoring driverMonitoring;
    private ushort targetAddress;

    protected SessionTarget(IConnection connection, TAType taType, ushort targetAddress)
    {
        InitMonitoring();

        this.connection = connection;
        this.taType = taType;
        this.targetAddress = targetAddress;
    }

    /// <summary>
    /// Reserves four points and two measurements after whatever the monitor already holds. For
    /// example, with 5 points and 2 measurements already in use, initialization gets points 5–6,
    /// termination gets points 7–8, and the measurements get indices 2 and 3. It does nothing when
    /// Monitor is null or indices are already reserved.
    /// </summary>
    private static void InitMonitoring()
    {
        if (isMonitoringInitialized || Monitor == null)
            return;
        isMonitoringInitialized = true;
        int i = Monitor.NoOfPoints;
        initializationStart = i++;
        initializationEnd = i++;
        terminationStart = i++;
        terminationEnd = i;
        i = Monitor.NoOfMeasurements;
        initialization = i++;
        termination = i;
        Monitor.Extend(4, 2);
        Monitor.SetName(initialization, InitializationName, initializationStart, initializationEnd);
        Monitor.SetName(termination, TerminationName, terminationStart, terminationEnd);
        // Driver monitoring is attached to the same monitor, so later drivers can reuse it through
        // SetupMonitoring.
        driverMonitoring = TaskDriver<Object>.AddMonitoring(Monitor);
    }

    /// <summary>
    /// Clock and AddMeasurement do nothing when no monitor is set or it is switched off, so timing
    /// never blocks the session change.
    /// </summary>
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

    /// <summary>
    /// Builds a session control task addressed from the connection's tester address to this target
    /// and runs it to completion. Any state other than Completed rethrows the task's exception.
    /// </summary>
    private void GotoSession(SessionType sessionType, int priority)
    {
        var appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);
        ITask task;
        if (sessionType == SessionType.DefaultSession)
        {
            var sessionControlTask = new DiagnosticSessionControlTask(appLayer, ConnectionToAddress<TesterAddress>.Instance.Get(connection), targetAddress, taType, false, sessionType, priority) { TimeMonitor = Monitor };
            // Going back to the default session can also include restoring the connection's
            // original bus speed.
            task = GetOriginalBusSpeedTaskIfApplicable(appLayer, sessionControlTask);
        }
        else
        {
            task = new DiagnosticSessionControlTask(appLayer, ConnectionToAddress<TesterAddress>.Instance.Get(connection), targetAddress, taType, false, sessionType, priority) { TimeMonitor = Monitor };
        }
        using (var driver = new TaskDriver(task))
        {
            // Manual setup makes the driver use the shared driverMonitoring instead of creating
            // its own.
            driver.ManualMonitorSetup = true;
            driver.SetupMonitoring(driverMonitoring);
            driver.Execute();
            if (task.State != TaskState.Completed)
            {
                throw task.Exception;
            }
        }
    }

    /// <summary>
    /// Wraps the session task in a DefaultBusSpeedTask built from the connection's original bus
    /// speed. If looking up or translating that speed throws, it falls back to the plain session
    /// task.
    /// </summary>
    private static ITask GetOriginalBusSpeedTaskIfApplicable(IDiagnosticServices appLayer, DiagnosticSessionControlTask sessionTask)
    {
        ITask subTask;
        try
        {
            var busSpeed = ServiceTask.Translate(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer).OriginalBusSpeed);
            subTask = new DefaultBusSpeedTask(sessionTask, false, busSpeed, sessionTask.Priority) { TimeMonitor = Monitor };
        }
        catch
        {
            subTask = sessionTask;
        }

        return subTask;
    }

    public void Initialize(int priority)
    {
        Clock(initializationStart);
        GotoSession(SessionType.ExtendedDiagnosticSession, priority);
        Clock(initializationEnd);
        AddMeasurement(initialization, initializationStart, initializationEnd);
    }

    public void Terminate(int priority)
    {
        Clock(terminationStart);
        GotoSession(SessionType.DefaultSession, priority);
        Clock(terminationEnd);
        AddMeasurement(termination, terminationStart, terminationEnd);
    }
}
