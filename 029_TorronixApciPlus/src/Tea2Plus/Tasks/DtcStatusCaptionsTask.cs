/*
 * Fetches the captions for DTC status bytes from a data source in one synchronous call and exposes
 * them through StatusCaptions after Execute has run.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class DtcStatusCaptionsTask : Task
{
	private IDtcDataSource dtcDataSource;

	private IDictionary<DtcStatusByte, string> statusCaptions;

	internal DtcStatusCaptionsTask(IDtcDataSource dtcDataSource, int priority) : base(priority)
	{
		this.dtcDataSource = dtcDataSource;
		// Progress is tracked by elapsed time, since the single fetch gives no intermediate steps
		// to count.
		ProgressTracker = new TimeProgressTracker(500000);
	}

	public override void Execute()
	{
		ProgressTracker?.Start();

		Set(TaskState.Busy);
		statusCaptions = dtcDataSource.GetDtcStatusCaptions();
		Set(TaskState.Completed);
	}

	/// <summary>
	/// Null until Execute has fetched the captions.
	/// </summary>
	internal IDictionary<DtcStatusByte, string> StatusCaptions => statusCaptions;
}
