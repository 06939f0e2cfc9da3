/*
 * Lets two named assemblies see internal members, declares an empty internal class, and defines a
 * progress report that carries only a percentage set at construction.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode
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

	public class SetEcuNormalModeProgress : IProgressReport
	{
		public int ProgressPercentage { get; }

		internal SetEcuNormalModeProgress(int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
		}
	}

}
