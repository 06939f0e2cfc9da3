/*
 * Lets two named assemblies see internal members, declares an empty internal class, and defines a
 * progress report holding only a percentage that is set once at construction.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.TrafficRequest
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

	public class TrafficRequestProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		internal TrafficRequestProgress(int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
		}
	}
}
