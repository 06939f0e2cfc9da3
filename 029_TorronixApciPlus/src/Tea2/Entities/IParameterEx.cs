/*
 * Parameter contract that adds a read-only parameter binding.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2.Entities;

public interface IParameterEx : IParameter
{
    ParameterBinding ParameterBinding { get; }
}
