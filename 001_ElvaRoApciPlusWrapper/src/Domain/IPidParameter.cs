/*
 * PID parameter type that exposes its wrapped library object only inside this assembly.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// PID parameter
	/// </summary>
	public interface IPidParameter : ITea2Parameter
	{
		internal Torronix.ApciPlus.Tea2.PidParameter Wrapped { get; }
	}
}
