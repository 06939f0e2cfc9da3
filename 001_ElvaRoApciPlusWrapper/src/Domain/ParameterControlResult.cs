/*
 * Result of controlling one parameter: its input/output id and, if present, its current value.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterControlResult : IParameterControlResult
{
    public IParameterId InputOutputId { get; set; }

    public IValueRecord? CurrentValue { get; set; }
}
