namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// ICompuMethodFormula stores its category as a string, so these names may be matched as text;
    /// renaming a member can break that match.
    /// </summary>
    public enum CompuMethodFormulaCategory
    {
        /// <summary>
        /// Value is to be mapped 1:1 between internal representation and physical representation.
        /// </summary>
        Identical,

        /// <summary>
        /// Value is to be mapped using a linear formula between internal representation and physical representation.
        /// </summary>
        Linear,

        /// <summary>
        /// Value is to be mapped using a rational formula between internal representation and physical representation.
        /// </summary>
        Rational
    }
}
