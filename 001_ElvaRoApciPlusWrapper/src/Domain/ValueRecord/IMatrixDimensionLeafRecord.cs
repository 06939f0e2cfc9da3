using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// The leaf ends the dimension chain, so its members are scalars and not further matrices.
    /// </summary>
    public interface IMatrixDimensionLeafRecord : IMatrixRecord, IValueRecord
    {
        /// <summary>
        /// Element type of the matrix dimension.
        /// </summary>
        IScalarRecord ElementType { get; }

        /// <summary>
        /// Size of the matrix dimension.
        /// </summary>
        IReadOnlyList<IScalarRecord> Members { get; }
    }
}
