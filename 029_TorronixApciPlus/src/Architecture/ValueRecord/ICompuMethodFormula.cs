using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// A formula converting one primitive value to another, identified by Id and driven by an
    /// expression with named constants.
    /// </summary>
    public interface ICompuMethodFormula
        : IEquatable<ICompuMethodFormula>
    {
        // computes this CompuMethodFormula to a PhysicalValue
        PrimitiveValue Compute(PrimitiveValue input);

        /// <summary>
        /// Identifier of the formula, comparable with the global formula ids used by the data
        /// source.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Named numeric constants referenced from Expression, keyed by constant name.
        /// </summary>
        Dictionary<string, double> FormulaConstants { get; }

        string Expression { get; }

        /// <summary>
        /// Returns the logical calculation category.
        /// </summary>
        string Category { get; }
    }
}
