using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Members holds scalar records only; ElementType gives the scalar type each member shares.
    /// </summary>
    public interface IAxisRecord : IValueRecord
    {
        /// <summary>
        /// Element type of the axis.
        /// </summary>
        IScalarRecord ElementType { get; }

        /// <summary>
        /// Size of the axis, i.e., the number of members.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Members stating the axes of the array.
        /// </summary>
        IReadOnlyList<IScalarRecord> Members { get; }

        /// <summary>
        /// To state what type of axis array type the record has.
        /// </summary>
        AxisType Axis { get; }
    }
}
