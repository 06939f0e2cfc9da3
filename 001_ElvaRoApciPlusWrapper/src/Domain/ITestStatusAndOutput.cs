using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Result of the <see cref="ITestRun"/> function.
	/// </summary>
	public interface ITestStatusAndOutput
	{
		/// <summary>
		/// OVT status byte.
		/// </summary>
		TestExecutionStatus Status { get; }

		/// <summary>
		/// Output data.
		/// </summary>
		IValueRecord Output { get; }
	}
}
