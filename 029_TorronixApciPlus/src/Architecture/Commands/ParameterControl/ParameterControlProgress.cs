/*
 * A progress report that carries only a percentage, which the assembly's internal code sets once
 * at construction.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterControl
{
	using Torronix.ApciPlus.Architecture;

	public class ParameterControlProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		internal ParameterControlProgress(int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
		}
	}

}
