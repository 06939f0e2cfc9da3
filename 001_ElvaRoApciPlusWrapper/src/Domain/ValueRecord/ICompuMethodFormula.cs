using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Formula to convert an internal representation to a physical representation
    /// or from physical representation to intenral representation.
    /// </summary>
    public interface ICompuMethodFormula
    {
        /// <summary>
        /// Identifier of the formula.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Constants used in the formula expression. The key is the name of
        /// the constant.
        /// </summary>
        IReadOnlyDictionary<string, double> FormulaConstants { get; }

        /// <summary>
        /// Expression for converting the value, must be used together with
        /// constants to convert value correctly.
        /// </summary>
        string Expression { get; }

        /// <summary>
        /// CompuMethod formula category.
        /// </summary>
        string Category { get; }
    }
}
