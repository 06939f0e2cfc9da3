using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun
{
     /// <summary>
    /// Class storing on vehicle test run progress event params.
    /// </summary>
    public class TestRunProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TestRunProgressChangedArgs class.
        /// </summary>
        internal TestRunProgressChangedArgs(int progressBasisPoints, object userState, AsyncStartResult asyncStartResult)
            : base(progressBasisPoints/100, userState)
        {
            // Full-resolution value. The base percentage is the same number divided by 100 with
            // integer truncation, so 2599 gives 25 percent.
            ProgressPartsPerTenThousand = progressBasisPoints;
            AsyncStartResult = asyncStartResult;
        }

        /// <summary>
        /// Gets the progress in parts per ten thousand.
        /// </summary>
        public int ProgressPartsPerTenThousand { get; private set; }

         /// <summary>
        /// Gets the result AsyncStart.
        /// </summary>
         public AsyncStartResult AsyncStartResult { get; internal set; }

        /// <summary>
        /// Accumulates values from other progress event.
        /// </summary>
        /// <param name="args">Arguments from other progress event.</param>
        public TestRunProgressChangedArgs Accumulate(TestRunProgressChangedArgs args)
        {
            // Keeps the first AsyncStartResult seen. A later event without one, or with a
            // different one, never replaces it.
            if (args.AsyncStartResult != null && this.AsyncStartResult == null)
            {
                AsyncStartResult = args.AsyncStartResult;
            }
            // The latest progress wins; progress values are not summed despite the method name.
            ProgressPartsPerTenThousand = args.ProgressPartsPerTenThousand;
            // The new instance carries this event's UserState and the kept AsyncStartResult. The
            // caller should use the returned object, since this one has also been changed.
            return new TestRunProgressChangedArgs(args.ProgressPartsPerTenThousand, UserState, AsyncStartResult);
        }
    }
}
