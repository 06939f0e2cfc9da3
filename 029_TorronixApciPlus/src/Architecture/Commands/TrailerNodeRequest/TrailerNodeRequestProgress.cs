/*
 * A progress report pairing a percentage with the list of trailer nodes found, both set at
 * construction.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.Commands.TrailerNodeRequest
{
	using Torronix.ApciPlus.Architecture;
	using Torronix.ApciPlus.Architecture.Entities;

	public class TrailerNodeRequestProgress : IProgressReport
	{
		public int ProgressPercentage { get; }
		public List<ITrailerNode> TrailerNodes { get; }

		internal TrailerNodeRequestProgress(List<ITrailerNode> nodes, int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
			// Stores the caller's list reference, not a copy of it.
			this.TrailerNodes = nodes;
		}
	}

}
