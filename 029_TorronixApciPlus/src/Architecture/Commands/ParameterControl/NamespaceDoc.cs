/*
 * Lets two named assemblies see internal members, and declares an empty internal class that
 * carries no state or behavior.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.ParameterControl
{
	using System;

	internal class NamespaceDoc
	{
		[CLSCompliant(false)]
		public NamespaceDoc()
		{
		}
	}
}
