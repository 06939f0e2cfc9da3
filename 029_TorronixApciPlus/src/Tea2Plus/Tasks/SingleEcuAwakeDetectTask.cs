namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;
    using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.Tea2Plus.Entities;    
    using Torronix.ApciPlus.Tea2Plus.Statistics;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// Task to detect if an ECU comes on-line after reset
    /// It transmits Tester Presents and detects an ECU on-line by receiving a positive response or negative response containing a valid EID (like general reject).
    /// </summary>
    internal class SingleEcuAwakeDetectTask : SequentialTaskSet
    {
        /// <summary>
        /// Interval between repeated Tester Presents while waiting for the ECU.
        /// </summary>
        private const int TesterPresentRepeatRequestPeriod = 50; // msec.
        private readonly IApplicationLayerProvider provider;
        internal readonly ushort TA;
        private readonly int priority;
        private readonly long ecuAwakeTimeoutMs;
        private Shield<TesterPresentTask> theShield;
        private Stopwatch stopwatch;
        /// <summary>
        /// 100000 µs, a 100 ms pause after the reset before the first Tester Present.
        /// </summary>
        private const ulong SleepTimeUs = 100000; // Microseconds
        private Exception ecuRestartException;

        internal SingleEcuAwakeDetectTask(IDiagnosticServices appLayer, ushort sa, ushort ta, int priority, long ecuAwakeTimeoutMs)
            : this(new ApplicationLayerProvider(appLayer, sa), ta, priority, ecuAwakeTimeoutMs)
        {
        }

        internal SingleEcuAwakeDetectTask(IApplicationLayerProvider provider, ushort ta, int priority, long ecuAwakeTimeoutMs)
            : base(priority)
        {
            this.provider = provider;
            this.TA = ta;
            this.priority = priority;
            this.ecuAwakeTimeoutMs = ecuAwakeTimeoutMs;
            this.Init();
        }

        /// <summary>
        /// Uses the package's hard reset maximum unless it holds UInt32.MaxValue, in which case the
        /// node's own maximum applies. The result never exceeds UInt32.MaxValue.
        /// </summary>
        internal static long GetEcuAwakeTimeout(IProgrammingPackage package, Tea2PlusNode node)
        {
            long ecuAwakeTimeout;
            if (package.PackageProgrammingTimeouts.MaximumHardResetMs == UInt32.MaxValue)
            {
                ecuAwakeTimeout = node.MaximumResetTimes.MaximumHardResetTime;
            }
            else
            {
                ecuAwakeTimeout = package.PackageProgrammingTimeouts.MaximumHardResetMs;
            }

            // P2*client has to be an Int32, so there needs to be a limit otherwise user sets 0xffffffff as UInt32 and we overflow.
            if (ecuAwakeTimeout > UInt32.MaxValue)
            {
                ecuAwakeTimeout = UInt32.MaxValue;
            }

            // If it is a bootloader software, we have to add the maximumWriteTime.

            if (package is IBootloader bootloaderPackage)
            {
                // A bootloader package waits twice the reset time plus its estimated write time.
                // For example, a 2000 ms reset and a 500 ms write give 4500 ms.
                ecuAwakeTimeout = ecuAwakeTimeout + (bootloaderPackage.MaximumWriteTime?.GetEstimate(bootloaderPackage.Software) ?? 0) + ecuAwakeTimeout;
            }

            if (ecuAwakeTimeout > UInt32.MaxValue)
            {
                ecuAwakeTimeout = UInt32.MaxValue;
            }

            return ecuAwakeTimeout;
        }

        private ushort sa => this.provider.TesterAddress;

        /// <summary>
        /// Order matters: the timer starts, the task sleeps, and only then is detection built. This
        /// keeps the pause inside the measured time and lets the timing be read when detection
        /// starts.
        /// </summary>
        private void Init()
        {
            this.Add(new Cliff(this, this.InitTimer));
            this.Add(new Sleeper(SleepTimeUs, this.priority));
            this.Add(new Cliff(this, this.InitDetection));
        }

        /// <summary>
        /// Runs as a step, so the timing is taken from the application layer when detection starts,
        /// not when the task is constructed.
        /// </summary>
        private void InitDetection()
        {
            TimingParameters timing = this.AppLayer.GetTiming();

            // P2Client is an int, so timeouts above int.MaxValue are clamped instead of wrapping
            // to a negative value.
            if (this.ecuAwakeTimeoutMs > int.MaxValue)
            {
                timing.P2Client = int.MaxValue;
            }
            else
            {
                timing.P2Client = (int)this.ecuAwakeTimeoutMs;
            }

            timing.DetectionMode = new DetectionParameters()
            {
                RepeatRequestPeriod = TesterPresentRepeatRequestPeriod
            };

            TesterPresentTask testerPresentTask = new TesterPresentTask(AppLayer, this.sa, this.TA, TAType.Physical, false, timing, this.priority);
            // The shield keeps a Tester Present failure from failing this task set. The failure is
            // turned into EcuRestartException in the next step.
            this.theShield = new Shield<TesterPresentTask>(testerPresentTask);
            this.Add(this.theShield);
            // Checks the result and records the timer after the shielded task, whether it
            // succeeded or failed.
            this.Add(new Cliff<Shield<TesterPresentTask>>(this.theShield, this.CreateExceptionIfFail));
        }

        private void CreateExceptionIfFail(Shield<TesterPresentTask> shield)
        {
            if (shield.State == TaskState.Completed && shield.Shielded.State == TaskState.Failed)
            {
                // Catch the exception to ensure execution of this task continues. Create the custom exception and save it for later retrieval.
                this.ecuRestartException = new EcuRestartException(shield.Shielded.TA, this.ecuAwakeTimeoutMs, this.theShield.Exception);
            }

            // Also in case of an exception we would like to have the actual tick count, so always do the UpdateTimer().
            this.UpdateTimer();
        }

        /// <summary>
        /// Provide access to statistics.
        /// </summary>
        internal EcuAwakeStatistics Statistics
        {
            get
            {
                // Built fresh on every read from the last measured ticks.
                return new EcuAwakeStatistics(this.MeasuredTicks);
            }
        }

        /// <summary>
        /// Initialize the timer
        /// </summary>
        private void InitTimer()
        {
            this.stopwatch = new Stopwatch(Stopwatch.TimeUnit.Microsecond);
        }

        /// <summary>
        /// Update the measured time.
        /// </summary>
        private void UpdateTimer()
        {
            this.MeasuredTicks = this.stopwatch.Ticks;
        }

        /// <summary>
        /// Null when the ECU answered in time.
        /// </summary>
        internal Exception EcuRestartException
        {
            get
            {
                return this.ecuRestartException;
            }
        }

        private IDiagnosticServices AppLayer => this.provider.ApplicationLayer;
    }
}
