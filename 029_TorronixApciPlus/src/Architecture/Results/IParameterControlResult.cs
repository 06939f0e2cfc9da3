using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of an InputOutputControl request
/// </summary>
public interface IParameterControlResult
{
    /// <summary>
    /// Identifier of the controlled input or output.
    /// </summary>
    IParameterId InputOutputId { get; }
    /// <summary>
    /// Value reported after the control request was applied.
    /// </summary>
    IValueRecord CurrentValue { get; }
}
