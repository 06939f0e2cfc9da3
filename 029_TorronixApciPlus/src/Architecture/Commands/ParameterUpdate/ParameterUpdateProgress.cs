/*
 * Lets two named assemblies see internal members, declares an empty internal class, and defines a
 * progress report carrying a percentage and an ECU reset count.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
	using System;

	using Torronix.ApciPlus.Architecture;

	internal class NamespaceDoc
	{
		[CLSCompliant(false)]
		public NamespaceDoc()
		{
		}
	}

	public class ParameterUpdateProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		/// <summary>
		/// The private setter is only used by the constructor here, so the count is fixed once the
		/// report is built.
		/// </summary>
		public int ECUResets { get; private set; }

		internal ParameterUpdateProgress(int percentage, int ecuResets)
		{
			this.ProgressPercentage = percentage;
			this.ECUResets = ecuResets;
		}
	}
}
