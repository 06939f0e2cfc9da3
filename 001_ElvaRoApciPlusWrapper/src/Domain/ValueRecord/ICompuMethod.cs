namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Stated to have the same structure it has in the NetCDF file.
    /// </summary>
    public interface ICompuMethod
    {
        /// <summary>
        /// Formula for converting the internal representation to the
        /// physical representation.
        /// </summary>
        ICompuMethodFormula InternalToPhysicalFormula { get; }

        /// <summary>
        /// Formula for converting the physical represetnation to the
        /// internal representation.
        /// </summary>
        ICompuMethodFormula PhysicalToInternalFormula { get; }
    }
}
