/*
 * Pairs an input/output parameter ID with its current value.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterControlResult
    {
        IParameterId InputOutputId { get; }

        IValueRecord CurrentValue { get; }
    }
}
