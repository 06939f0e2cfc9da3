/*
 * TEA2 parameter that exposes its wrapped library parameter only within this assembly.
 */
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	public interface ITea2Parameter : IParameterEx
	{
		internal Tea2Parameter Wrapped { get; }
	}
}
