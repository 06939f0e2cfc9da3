using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a scalar value record.
    /// </summary>
    public interface IScalarRecord
        : IPrimitiveRecord
    {
        /// <summary>
        /// Gets Primitive record's CompuMethod.
        /// </summary>
        ICompuMethod CompuMethod { get; }

        /// <summary>
        /// Gets the primitive record's unit, eg ° or cm/s.
        /// </summary>
        Unit Unit { get; }

        /// <summary>
        /// Gets the physical minimum value.
        /// </summary>
        PrimitiveValue MinValue { get; }


        /// <summary>
        /// Gets the physical maximum value.
        /// </summary>
        PrimitiveValue MaxValue { get; }

        /// <summary>
        /// Returns the maximum value of a scalar record in relation to its context.
        /// </summary>
        PrimitiveValue CurrentMaxValue(ParameterContext context);

        /// <summary>
        /// Returns the minimum value of a scalar record in relation to its context.
        /// </summary>
        PrimitiveValue CurrentMinValue(ParameterContext context);

        /// <summary>
        /// Validates the value currently held, against the static limits, and returns the reason in
        /// validationResult.
        /// </summary>
        bool IsCurrentValueValid(
            out ValidationResult validationResult);

        /// <summary>
        /// Gets the number of decimals/digits to use in the presentation.
        /// </summary>
        int NumberOfDecimals { get; }
    }
}
