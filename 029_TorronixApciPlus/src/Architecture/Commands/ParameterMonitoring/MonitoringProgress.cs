/*
 * A progress report that pairs a percentage with a dictionary of the latest sample for each
 * parameter, both fixed at construction.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
	public class MonitoringProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		public Dictionary<IParameter, MonitorSample> ChangedValues { get; }

		internal MonitoringProgress(Dictionary<IParameter, MonitorSample> currentHistories, int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
			// Keeps the caller's dictionary reference, so later changes the caller makes to it
			// show through this property.
			this.ChangedValues = currentHistories;
		}
	}
}
