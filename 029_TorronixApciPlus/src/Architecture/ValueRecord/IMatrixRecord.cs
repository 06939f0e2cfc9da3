using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a matrix value record.
    /// </summary>
    public interface IMatrixRecord
        : IValueRecord, IEnumerable<IValueRecord>
    {
        /// <summary>
        /// Gets the axis code for the current matrix record.
        /// </summary>
        string AxisParameterCode { get; }

        /// <summary>
        /// Gets the number of dimensions for the current matrix record.
        /// </summary>
        int NumberOfDimensions { get; }

        /// <summary>
        /// Gets whether this matrix record is a matrix dimension leaf.
        /// </summary>
        bool IsLeaf { get; }

        /// <summary>
        /// Gets the size of the current matrix record.
        /// </summary>
        int Size { get; }
    }
}
