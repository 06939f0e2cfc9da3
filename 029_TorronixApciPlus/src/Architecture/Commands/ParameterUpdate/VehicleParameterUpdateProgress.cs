/*
 * A progress report pairing an overall percentage with a dictionary that maps string keys to
 * integer progress values, both set at construction.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
	public class VehicleParameterUpdateProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		public Dictionary<string, int> NodeProgresses { get; private set; }

		internal VehicleParameterUpdateProgress(int percentage, Dictionary<string, int> nodeprogresses)
		{
			this.ProgressPercentage = percentage;
			// Stores the caller's dictionary reference, so the caller's later changes to it show
			// through NodeProgresses.
			this.NodeProgresses = nodeprogresses;
		}
	}
}
