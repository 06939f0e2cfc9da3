namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Exposes a scalar's value in the parameter's own unit, before any unit conversion.
    /// </summary>
    internal interface INativeUnitScalarRecord
    {
        /// <summary>
        /// Parameter value in unit native to parameter
        /// </summary>
        PrimitiveValue DefaultValue { get; }
    }
}
