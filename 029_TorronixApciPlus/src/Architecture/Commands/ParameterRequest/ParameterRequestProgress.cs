/*
 * Lets two named assemblies see internal members, declares an empty internal class, and defines a
 * progress report carrying a percentage and the parameters found so far.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
	using System;
	using System.Collections.Generic;
	using Torronix.ApciPlus.Architecture;
	using Torronix.ApciPlus.Architecture.Entities;

	internal class NamespaceDoc
	{
		[CLSCompliant(false)]
		public NamespaceDoc()
		{
		}
	}

	public class ParameterRequestProgress : IProgressReport
	{
		public int ProgressPercentage { get; }
		/// <summary>
		/// Holds the list passed to the constructor as the same reference, not a copy.
		/// </summary>
		public IList<IParameter> Parameters { get; }

		internal ParameterRequestProgress(IList<IParameter> parameters, int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
			this.Parameters = parameters;
		}
	}
}
