using System;
using System.Collections.Generic;
using System.Globalization;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Describes formula of a LinearRational calculation method.
    /// </summary>
    public sealed class LinearRationalCompuMethodFormula : ICompuMethodFormula
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(LinearRationalCompuMethodFormula)));
        private double resolution;
        private double preOffset;
        private double offset;
        // Set on the reverse of an inverted formula, which takes the reciprocal of its input first.
        private bool invertInput;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="resolution">Resolution value</param>
        /// <param name="preOffset">Offset value before doing multiplication of the value by resolution.</param>
        /// <param name="offset">Offset value after doing multiplication of the value by resolution.</param>
        /// <param name="invert">Formula invert value</param>
        /// <param name="globalId">Global unique id</param>
        public LinearRationalCompuMethodFormula(PrimitiveValue resolution, PrimitiveValue preOffset, PrimitiveValue offset, bool invert, string globalId)
        {
            Check.NotNull.Require(log, resolution, "resolution");
            // A resolution of zero is rejected because GetReverse divides by it. Values only
            // approximately zero are rejected as well, under FloatingPointComparer's tolerance.
            Check.InRange.Require(log, !FloatingPointComparer.Approximates((double)resolution, 0d), "resolution", resolution, "resolution cannot be 0");
            Check.NotNull.Require(log, preOffset, "preOffset");
            Check.NotNull.Require(log, offset, "offset");
            Check.NotNull.Require(log, globalId, "globalId");

            this.Resolution = resolution;
            this.PreOffset = preOffset;
            this.Offset = offset;
            this.Invert = invert;
            this.Id = globalId;
            // The constants start out empty, and Expression is null until it is set, which
            // ToString depends on.
            this.FormulaConstants = new Dictionary<string, double>();
        }

        /// <summary>
        /// Resolution value
        /// </summary>
        public PrimitiveValue Resolution
        {
            get { return resolution; }
            // The value is stored as a double. Whatever precision or type PrimitiveValue carried
            // is lost here.
            private set { resolution = (double)value; }
        }

        /// <summary>
        /// Offset value before doing multiplication of the value by the resolution.
        /// </summary>
        public PrimitiveValue PreOffset
        {
            get { return preOffset; }
            private set { preOffset = (double)value; }
        }

        /// <summary>
        /// Offset value after doing multiplication of the value by resolution.
        /// </summary>
        public PrimitiveValue Offset
        {
            get { return offset; }
            private set { offset = (double)value; }
        }

        /// <summary>
        /// Formula invert value.
        /// </summary>
        public bool Invert { get; private set; }

        /// <summary>
        /// Unique id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Formula constants
        /// </summary>
        public Dictionary<string, double> FormulaConstants { get; private set; }

        /// <summary>
        /// Formula expression
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// Category of a LinearRational calculation method
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Checks if two CompuMethodFormula objects have same formula properties.
        /// </summary>
        /// <param name="obj">Object to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            ICompuMethodFormula objTemp = obj as ICompuMethodFormula;
            return objTemp != null && this.Equals(objTemp);
        }

        /// <summary>
        /// Checks if two CompuMethodFormula objects have same formula properties.
        /// </summary>
        /// <param name="other">ICompuMethodFormula object to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public bool Equals(ICompuMethodFormula other)
        {
            LinearRationalCompuMethodFormula otherTemp = other as LinearRationalCompuMethodFormula;
            if (otherTemp == null)
            {
                return false;
            }

            // Equality uses exact == on the three values, with no tolerance, and compares Invert.
            // Id and Expression are left out.
            return (this.Resolution == otherTemp.Resolution &&
                this.PreOffset == otherTemp.PreOffset &&
                this.Offset == otherTemp.Offset &&
                this.Invert == otherTemp.Invert &&
                this.invertInput == otherTemp.invertInput);
        }

        /// <summary>
        /// Gets object hashcode.
        /// </summary>
        /// <returns>Object hashcode of the CompuMethodFormula.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same fields as Equals, so equal formulas hash alike.
            return this.Resolution.GetHashCode() ^ this.PreOffset.GetHashCode() ^ this.Offset.GetHashCode() ^ this.Invert.GetHashCode();
        }

        /// <summary>
        /// Perform calculation with the linear formula.
        /// </summary>
        /// <param name="input">Input value to be used in the calculation.</param>
        /// <returns>Result of the calculation.</returns>
        public PrimitiveValue Compute(PrimitiveValue input)
        {
            PrimitiveValue result;
            // Computes y = (x + PreOffset) * Resolution + Offset. For example, with x = 10,
            // PreOffset = 2, Resolution = 0.5 and Offset = 1, y = 7. The reverse of an inverted
            // formula uses 1/x in place of x.
            result = (invertInput ? 1d / input : input) + this.PreOffset;
            result = result * this.Resolution;
            result = result + this.Offset;

            if (Invert == true)
            {
                // Inversion takes the reciprocal of the whole result, so the example above becomes
                // 1/7. A result of zero is not guarded.
                return 1 / result;
            }
            return result;
        }

        /// <summary>
        /// Return reverse formula of the linear formula.
        /// </summary>
        /// <returns>LinearRationalCompuMethodFormula of the calculation.</returns>
        public LinearRationalCompuMethodFormula GetReverse()
        {
            Check.Assert(log, !FloatingPointComparer.Approximates((double)Resolution, 0d), "illegal Resolution: {0}", Resolution);
            // The offsets swap places and change sign, and the resolution is inverted. For
            // example, Resolution 0.5, PreOffset 2 and Offset 1 give a reverse with Resolution 2,
            // PreOffset -1 and Offset -2, which maps 7 back to (7-1)*2-2 = 10. An inverted formula
            // takes the reciprocal last, so its reverse takes the reciprocal of its input first:
            // x = (1/y - Offset) / Resolution - PreOffset.
            return new LinearRationalCompuMethodFormula(1d / Resolution, -Offset, -PreOffset, invertInput, this.Id) { invertInput = Invert };
        }

        /// <summary>
        /// String representing the calculation expression.
        /// </summary>
        /// <returns>Calculation expression.</returns>
        public override string ToString()
        {
            string first = this.Expression;
            // Each constant name is replaced in the text by its value, formatted with the current
            // culture, so the decimal separator depends on the machine. A null Expression throws
            // NullReferenceException once a constant is present. With no constants, a null
            // Expression is returned as null.
            foreach (KeyValuePair<string, double> pair in this.FormulaConstants)
            {
                first = first.Replace(pair.Key, pair.Value.ToString(CultureInfo.CurrentCulture));
            }
            return first;
        }
    }
}
