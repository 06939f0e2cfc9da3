using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a matrix dimension leaf that is the lowest leaf and stores scalar values.
    /// </summary>
    public interface IMatrixDimensionLeafRecord
        : IMatrixRecord, IEnumerable<IScalarRecord>
    {
        /// <summary>
        /// Gets the element type as <see cref="IScalarRecord"/>.
        /// </summary>
        IScalarRecord ElementType { get; }

        /// <summary>
        /// Gets the scalar record at the specified index.
        /// </summary>
        /// <param name="index">Item at index will be returned</param>
        IScalarRecord this[int index] { get; }

        /// <summary>
        /// Method form of the indexer, returning the scalar element at the given position.
        /// </summary>
        IScalarRecord Element(int index);

        /// <summary>
        /// The leaf's scalar values as one primitive array.
        /// </summary>
        PrimitiveArray AsPrimitiveArray { get; }
    }
}
