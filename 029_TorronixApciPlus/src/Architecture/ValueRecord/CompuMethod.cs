using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Defines the formula for converting internal and physical values, with formula
    /// for converting internal value to physical value and formula for converting physical
    /// value to internal value.
    /// </summary>
    public sealed class CompuMethod : ICompuMethod
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(CompuMethod)));

        /// <summary>
        /// Constructor of CompuMethod.
        /// </summary>
        /// <param name="internalToPhysical">Formula for calculating physical value from internal value.</param>
        /// <param name="physicalToInternal">Formula for calculating internal value from physical value.</param>
        public CompuMethod(ICompuMethodFormula internalToPhysical, ICompuMethodFormula physicalToInternal)
        {
            // Both directions are required, so a CompuMethod always has two non-null formulas.
            Check.NotNull.Require(log, internalToPhysical, "internalToPhysical");
            Check.NotNull.Require(log, physicalToInternal, "physicalToInternal");

            this.InternalToPhysicalFormula = internalToPhysical;
            this.PhysicalToInternalFormula = physicalToInternal;
        }

        /// <summary>
        /// Checks if two CompuMethod objects have same value for Formula
        /// properties.
        /// </summary>
        /// <param name="obj">Object to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            ICompuMethod objTemp = obj as ICompuMethod;
            // Any ICompuMethod can compare equal, including an IdenticalCompuMethod that has the
            // same formulas.
            return objTemp != null && this.Equals(objTemp);
        }

        /// <summary>
        /// Checks if two ICompuMethod objects have same value for Formula
        /// properties.
        /// </summary>
        /// <param name="other">ICompuMethod to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public bool Equals(ICompuMethod other)
        {
            // A null other throws NullReferenceException here. The formulas are compared per
            // direction using each formula's own Equals.
            return (this.InternalToPhysicalFormula.Equals(other.InternalToPhysicalFormula) &&
                this.PhysicalToInternalFormula.Equals(other.PhysicalToInternalFormula));
        }

        /// <summary>
        /// Gets object hashcode.
        /// </summary>
        /// <returns>Object hashcode of the CompuMethod.</returns>
        public override int GetHashCode()
        {
            // XOR makes the hash ignore which formula is which direction. This stays consistent
            // with Equals, but swapped pairs collide.
            return this.InternalToPhysicalFormula.GetHashCode() ^ this.PhysicalToInternalFormula.GetHashCode();
        }

        /// <summary>
        /// Formula for calculating physical value from internal value.
        /// </summary>
        public ICompuMethodFormula InternalToPhysicalFormula { get; private set; }

        /// <summary>
        /// Formula for calculating internal value from physical value.
        /// </summary>
        public ICompuMethodFormula PhysicalToInternalFormula { get; private set; }
    }
}
