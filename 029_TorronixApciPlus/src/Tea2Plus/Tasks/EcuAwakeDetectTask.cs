using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// A task detecting when the ECU gets responsive.
    /// </summary>
    /// \class
    /// \brief Task which detects when an ECU gets responsive.
    internal class EcuAwakeDetectTask : SequentialTaskSet
    {
        /// <summary>
        /// Upper bound in milliseconds for the whole retry loop; Init replaces it with the node's
        /// maximum key off/on reset time when the node configures reset times, so 42000 only
        /// applies without that configuration.
        /// </summary>
        private uint maxTimeout = 42000;
        /// <summary>
        /// Delay handed to each Sleeper before a session attempt; the unit is whatever Sleeper
        /// expects, so the value is not comparable with maxTimeout without that.
        /// </summary>
        private const long sleepTime = 300000;
        /// \brief appLayer An instance of IDiagnosticServices
        private readonly IDiagnosticServices appLayer;
        /// \brief SA source address
        private readonly ushort sa;
        /// \brief priority The task priority
        private readonly int priority;
        /// \brief ta target address
        private readonly ushort ta;
        /// \brief taType Represents the addressingMode either Physical or Functional
        private readonly TAType taType;
        /// \brief sessionType DiagnosticSessionControl type send either Default or extended
        private readonly SessionType sessionType;
        /// <summary>
        /// Starts on the first retry, not at construction, so the timeout counts from the first
        /// failed attempt onward.
        /// </summary>
        private readonly Stopwatch stopwatch;

        /// <summary>
        /// Represent Tea2PlusNode configuration
        /// </summary>
        private readonly Tea2PlusNode node;

        /// <summary>
        /// Represent CDSCTask configuration
        /// </summary>
        private Shield<CoordinatedSessionControlTask> theShield;

        /// <summary>
        /// Initializes a new instance of the EcuAwakeDetectTask class.
        /// </summary>
        /// <param name="appLayer">An instance of IDiagnosticServices</param>
        /// <param name="sa">SA source address</param>         
        /// <param name="node">Tea2PlusNode configuration</param>
        /// <param name="taType">Represents the addressingMode either Physical or Functional</param>
        /// <param name="priority">The priority to use</param>        
        /// <param name="sessionType">DiagnosticSessionControl type send either Default or extended</param>
        /// <returns>Nothing</returns>
        /// \brief Constructor.
        /// \param appLayer An instance of IDiagnosticServices
        /// \param sa source address
        /// \param node Tea2PlusNode configuration
        /// \param taType Represents the addressing Mode either Physical or Functional
        /// \param priority task priority
        /// \returns Nothing
        internal EcuAwakeDetectTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, TAType taType, int priority, SessionType sessionType) : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = node.Id.PhysicalAddress;
            this.taType = taType;
            this.sessionType = sessionType;
            this.priority = priority;
            this.node = node;
            stopwatch = new Stopwatch();
            // The initial sequence is sleep, shielded session request, then a cliff that may
            // append another round.
            Init();
        }

        /// <summary>
        /// Type of Session to send for CoordinatedSessionControlTask
        /// </summary>
        internal SessionType SessionType
        {
            // Reads and writes only the current shielded task; after a retry replaces theShield,
            // the new task is built from the constructor's sessionType, so a value set here does
            // not carry into later rounds.
            get { return theShield.Shielded.SessionType; }
            set { theShield.Shielded.SessionType = value; }
        }
        /// <summary>
        /// Builds the initial task sequence
        /// </summary>
        /// \brief Initializes the object
        private void Init()
        {
            maxTimeout = node.MaximumResetTimes != null ? node.MaximumResetTimes.MaximumKeyOffOnResetTime : maxTimeout;  //From node configuration file read max key off/on timeout value
            Sleeper waiter = new Sleeper(sleepTime, priority);
            Add(waiter);

            // Physical request with positive response not suppressed, so a reply from the unit is
            // what proves it is awake.
            CoordinatedSessionControlTask cdscTask = new CoordinatedSessionControlTask(appLayer, sa, ta, taType, false, sessionType, priority);
            theShield = new Shield<CoordinatedSessionControlTask>(
                cdscTask, CheckForEcuResponse);
            Add(theShield);
            // The cliff runs after the shield finishes and decides whether another round is
            // appended.
            Cliff<Shield<CoordinatedSessionControlTask>> showStopper = new Cliff<Shield<CoordinatedSessionControlTask>>(
                theShield, RetryUntilTimeOut);
            Add(showStopper);
        }

        /// <summary>
        /// Checks if CoordinatedSessionControlTask failed because the ECU did not respond
        /// </summary>
        /// \brief task valid response check.
        /// <param name="task">CoordinatedSessionControlTask</param>
        /// \returns true if the failure should be reported as completed
        private bool CheckForEcuResponse(CoordinatedSessionControlTask task)
        {
            // Only a failure with no answer at all is hidden; a negative response or any other
            // fault still fails the whole task.
            if (task.State == TaskState.Failed)
            {
                if (task.Exception is CommunicationTimeoutException communicationTimeoutException)
                {
                    // Missing network confirm or no response after retries both mean the unit is
                    // still restarting, so the shield reports completion and the cliff can retry.
                    if (communicationTimeoutException.TimeoutType == TimeoutType.ErrorNetworkLayerMissedConfirm ||
                        communicationTimeoutException.TimeoutType == TimeoutType.NoResponseAfterRetries)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// CoordinatedSessionControlTask conclusion
        /// </summary>
        /// \brief Task Conclusion.
        /// <param name="shield">The shielded CoordinatedSessionControlTask</param>
        /// \returns Nothing
        private void RetryUntilTimeOut(Shield<CoordinatedSessionControlTask> shield)
        {

            // A completed shield over a failed task is exactly the silent-unit case let through by
            // CheckForEcuResponse; a real answer falls through and stops the stopwatch.
            if (shield.State == TaskState.Completed && shield.Shielded.State == TaskState.Failed)
            {
                // The first retry is always allowed because the stopwatch is not yet running;
                // after that, retries continue while elapsed time stays below maxTimeout.
                if (!stopwatch.IsRunning || maxTimeout > stopwatch.ElapsedMilliseconds)
                {
                    #region add new CDSC task
                    // Fresh task objects are needed for each round since finished tasks are not
                    // rerun; theShield is repointed so SessionType targets the latest attempt.
                    CoordinatedSessionControlTask cdscTask = new CoordinatedSessionControlTask(appLayer, sa, ta, taType, false, sessionType, priority);
                    theShield = new Shield<CoordinatedSessionControlTask>(
                        cdscTask, CheckForEcuResponse);
                    Cliff<Shield<CoordinatedSessionControlTask>> showStopper = new Cliff<Shield<CoordinatedSessionControlTask>>(
                        theShield, RetryUntilTimeOut);
                    // The new round keeps the same order as Init: wait first, then ask, then
                    // decide.
                    Sleeper waiter = new Sleeper(sleepTime, priority);
                    Add(waiter);
                    Add(theShield);
                    Add(showStopper);
                    #endregion
                    if (!stopwatch.IsRunning) stopwatch.Start();
                    return;
                }
                // Time ran out with the unit still silent, so the task fails with the last timeout.
                Set(shield.Shielded.Exception);
            }
            // Reached when the unit answered or time ran out.
            stopwatch.Stop();
        }
    }
}
