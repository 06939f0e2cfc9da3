using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun
{
	/// <summary>
	/// Test run progress in parts per ten thousand, with an optional async start result.
	/// </summary>
	public class TestRunProgress : IProgressReport
	{
		/// <inheritdoc/>
		public int ProgressPercentage { get; }

		/// <summary>
		/// Gets the actual progress value in parts per ten thousand.
		/// </summary>
		public int ProgressPartsPerTenThousand { get; private set; }

		/// <summary>
		/// Gets the asynchronous start result instance for the requested test, if the test was
		/// performed asynchronously.
		/// </summary>
		public AsyncStartResult? AsyncStartResult { get; internal set; }

		internal TestRunProgress(int progressBasisPoints, AsyncStartResult? asyncStartResult)
		{
			// Truncating division, for example 4550 becomes 45%.
			this.ProgressPercentage = progressBasisPoints / 100;
			this.ProgressPartsPerTenThousand = progressBasisPoints;
			this.AsyncStartResult = asyncStartResult;
		}

		/// <summary>
		/// Accumulate some fields from previous status report.
		/// </summary>
		/// <param name="args">Argument</param>
		/// <returns>New <see cref="TestRunProgress"/> instance</returns>
		public TestRunProgress Accumulate(TestRunProgress args)
		{
			// Keeps the first async result it sees, so later results do not replace it. This
			// mutates this instance.
			if (args.AsyncStartResult != null && this.AsyncStartResult == null)
			{
				this.AsyncStartResult = args.AsyncStartResult;
			}

			// This instance is also changed to take the newer progress.
			this.ProgressPartsPerTenThousand = args.ProgressPartsPerTenThousand;

			return new TestRunProgress(args.ProgressPartsPerTenThousand, this.AsyncStartResult);
		}
	}
}
