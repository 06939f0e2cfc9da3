namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// MinValue and MaxValue are IPrimitiveValue, so compare them with a scalar's value in the same
    /// representation.
    /// </summary>
    public interface IScalarRecord : IPrimitiveRecord, IValueRecord
    {
        /// <summary>
        /// Compument method for converting from internal representation to physical representation.
        /// </summary>
        ICompuMethod CompuMethod { get; }

        /// <summary>
        /// The unit of the Scalar.
        /// </summary>
        IUnit Unit { get; }

        /// <summary>
        /// The minimum allowed value.
        /// </summary>
        IPrimitiveValue MinValue { get; }

        /// <summary>
        /// The maximum allowed value.
        /// </summary>
        IPrimitiveValue MaxValue { get; }

        /// <summary>
        /// The number of decimals allowed, typical used for displays.
        /// </summary>
        int NumberOfDecimals { get; }
    }
}
