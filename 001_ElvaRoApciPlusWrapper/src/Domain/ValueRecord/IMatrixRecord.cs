namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// IsLeaf tells which derived form applies: leaves hold scalars, other levels hold matrices;
    /// NumberOfDimensions gives the nesting depth.
    /// </summary>
    public interface IMatrixRecord : IValueRecord
    {
        /// <summary>
        /// Axis parameter code attribute.
        /// </summary>
        string AxisParameterCode { get; }

        /// <summary>
        /// Number of dimensions of the matrix.
        /// </summary>
        int NumberOfDimensions { get; }

        /// <summary>
        /// Is the matrix a leaf of the element containment graph? (`true`, if yes).
        /// </summary>
        bool IsLeaf { get; }

        /// <summary>
        /// Size, i.e. number of members in the array.
        /// </summary>
        int Size { get; }
    }
}
