/*
 * Pairs a parameter id with its current value as a control result; both are set once by the
 * constructor and only privately settable afterwards.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;

//TEA2+ protocol
namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class ParameterControlResult : IParameterControlResult
    {
        public ParameterControlResult(IParameterId inputOutputId, IValueRecord currentValue)
        {
            InputOutputId = inputOutputId;
            CurrentValue = currentValue;
        }

        public IParameterId InputOutputId { get; private set; }

        public IValueRecord CurrentValue { get; private set; }
    }
}
