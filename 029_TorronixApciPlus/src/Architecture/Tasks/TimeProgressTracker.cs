/*
 * Estimates remaining time from elapsed wall-clock time. After Start, it measures time with a
 * stopwatch and reports the current estimate minus the elapsed time as time left. The stopwatch
 * restarts whenever the reported remainder shrinks.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Utilities;

using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    internal class TimeProgressTracker : ProgressTracker
    {
        private Utilities.Stopwatch currentStopwatch;

        public TimeProgressTracker(UInt64 initialEstimateUs) : base(initialEstimateUs)
        {
            currentStopwatch = null;
        }

        protected override void HandleStart()
        {
            currentStopwatch = new Utilities.Stopwatch();
        }

        protected override void HandleDone()
        {
        }

        /// <summary>
        /// With a 1000 µs estimate and 400 µs elapsed, 600 µs goes to Recalculate. Past the
        /// estimate, or once done, zero is passed. Before Start, 10000 is returned without
        /// recalculating.
        /// </summary>
        public override UInt32 Evaluate()
        {
            if (!IsStarted)
                return 10000;
            UInt64 elapsedUs = GetElapsedTime(currentStopwatch);
            UInt64 timeLeftUs = 0;
            if (!IsDone && elapsedUs < TimeLeftEstimateUs)
                timeLeftUs = TimeLeftEstimateUs - elapsedUs;
            UInt64 oldBasisPointsLeft = BasisPointsLeft;
            UInt32 basisPointsLeft = Recalculate(timeLeftUs);
            if (basisPointsLeft < oldBasisPointsLeft)
                currentStopwatch.Restart(); // Indicate that progress was correct.
            return basisPointsLeft;
        }
    }
}
