using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Members here are matrix records, so the matrix nests one dimension per level down to a leaf.
    /// </summary>
    public interface IMatrixDimensionRecord : IMatrixRecord, IValueRecord
    {
        /// <summary>
        /// Element type of the matrix dimension.
        /// </summary>
        IMatrixRecord ElementType { get; }

        /// <summary>
        /// Size of the matrix dimension.
        /// </summary>
        IReadOnlyList<IMatrixRecord> Members { get; }
    }
}
