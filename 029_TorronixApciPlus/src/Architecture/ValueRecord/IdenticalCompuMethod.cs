using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
	/// Defines identical formula for converting internal and physical values, with formula
	/// for converting internal value to physical value and formula for converting physical
	/// value to internal value.
	/// </summary>
	public sealed class IdenticalCompuMethod : ICompuMethod
    {
        public static IdenticalCompuMethod CreateIdenticalCompuMethod(string globalId)
        {
            // This is the only way to build one, because the constructor is private.
            return new IdenticalCompuMethod(globalId);
        }

        IdenticalCompuMethod (string globalId)
        {
            this.InternalToPhysicalFormula = new IdenticalCompuMethodFormula(globalId);
            // The two directions are equal, separate formula objects that share the same globalId.
            this.PhysicalToInternalFormula = new IdenticalCompuMethodFormula(globalId);
        }

        /// <summary>
        /// Computational method category.
        /// </summary>
        public CompuMethodFormulaCategory Category => CompuMethodFormulaCategory.Identical;

        /// <summary>
        /// Formula for calculating physical value from internal value.
        /// </summary>
        public ICompuMethodFormula InternalToPhysicalFormula { get; private set; }

        /// <summary>
        /// Formula for calculating internal value from physical value.
        /// </summary>
        public ICompuMethodFormula PhysicalToInternalFormula { get; private set; }

        /// <summary>
        /// Checks if two ICompuMethod objects have same value for Formula properties.
        /// </summary>
        /// <param name="other">ICompuMethodFormula to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public bool Equals(ICompuMethod other)
        {
            // A null other throws NullReferenceException. A CompuMethod with identical formulas of
            // the same id compares equal.
            return (this.InternalToPhysicalFormula.Equals(other.InternalToPhysicalFormula) &&
                this.PhysicalToInternalFormula.Equals(other.PhysicalToInternalFormula));
        }

        /// <summary>
        /// Checks if two CustomCompuMethod objects have same value for Formula
        /// properties.
        /// </summary>
        /// <param name="obj">Object to be checked.</param>
        /// <returns>true if both objects have same value, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            ICompuMethod objTemp = obj as ICompuMethod;
            return objTemp != null && this.Equals(objTemp);
        }

        /// <summary>
        /// Gets object hashcode.
        /// </summary>
        /// <returns>Object hashcode of the CustomCompuMethod.</returns>
        public override int GetHashCode()
        {
            // Both formulas hash the same id, so the XOR is always 0. Every instance therefore
            // shares one hash bucket.
            return this.InternalToPhysicalFormula.GetHashCode() ^ this.PhysicalToInternalFormula.GetHashCode();
        }
    }
}
