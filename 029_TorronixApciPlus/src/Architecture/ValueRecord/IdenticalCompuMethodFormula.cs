using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Describes formula of an Identical calculation method.
    /// </summary>
    public sealed class IdenticalCompuMethodFormula : ICompuMethodFormula
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(IdenticalCompuMethodFormula)));

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="globalId">Global unique id.</param>
        public IdenticalCompuMethodFormula(string globalId)
        {
            // The id is the only state that Equals and GetHashCode use, so it must not be null.
            Check.NotNull.Require(log, globalId, "globalId");

            this.Id = globalId;
            this.FormulaConstants = new Dictionary<string, double>();
        }

        /// <summary>
        /// Perform calculation with the formula.
        /// </summary>
        /// <param name="input">Input value to be used in the calculation.</param>
        /// <returns>Result of the calculation.</returns>
        public PrimitiveValue Compute(PrimitiveValue input)
        {
            // The input is returned unchanged, with no copy and no conversion.
            return input;
        }

        /// <summary>
        /// Global unique id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Formula constants.
        /// </summary>
        public Dictionary<string, double> FormulaConstants { get; private set; }

        /// <summary>
        /// Formula expression.
        /// </summary>
        public string Expression
        {
            get
            {
                // The expression is fixed, and FormulaConstants stays empty, so there is nothing
                // to substitute into it.
                return "y=x";
            }
        }

        /// <summary>
        /// Category of an Identical calculation method.
        /// </summary>
        public string Category => CompuMethodFormulaCategory.Identical.ToString();

        /// <summary>
        /// Checks if two CompuMethodFormula objects have the same values inside.
        /// </summary>
        /// <param name="other">ICompuMethodFormula object to be checked.</param>
        /// <returns>true if both objects have same values, otherwise false.</returns>
        public bool Equals(ICompuMethodFormula other)
        {
            IdenticalCompuMethodFormula otherTemp = other as IdenticalCompuMethodFormula;
            // Identity is decided by the id alone. Two formulas with the same id are equal
            // whatever else differs.
            return otherTemp != null && otherTemp.Id == Id;
        }

        /// <summary>
        /// Checks if two object are same.
        /// </summary>
        /// <param name="obj">In parameter object.</param>
        /// <returns>return true if both objects are same, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            ICompuMethodFormula objTemp = obj as ICompuMethodFormula;
            return objTemp != null && this.Equals(objTemp);
        }

        /// <summary>
        /// Gets object hashcode.
        /// </summary>
        /// <returns>Object hashcode of the object.</returns>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// String representing the calculation expression.
        /// </summary>
        /// <returns>cCalculation expression.</returns>
        public override string ToString()
        {
            return this.Expression;
        }
    }
}
