/*
 * Sets the assembly's description, title, company, product and version attributes, and declares an
 * empty class in the value-record namespace.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyDescription("Base library extended to support ApciPlus.")]
[assembly: AssemblyTitle("ApciPlus")]
[assembly: AssemblyCompany("Torronix")]
[assembly: AssemblyProduct("Common.Utilities")]
[assembly: AssemblyVersion("2.6.0.0")]
[assembly: AssemblyInformationalVersion("2.6.0")]
[assembly: AssemblyFileVersion("2.6.0.0")]
namespace Torronix.ApciPlus.Architecture.ValueRecord {
	/// <summary>
	/// With no access modifier, this memberless class is internal to the assembly.
	/// </summary>
	class NamespaceDoc {
	}
}
