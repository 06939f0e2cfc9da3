using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Size is a separate property and is not tied to Members.Count by this interface.
    /// </summary>
    public interface IArrayRecord : IValueRecord
    {
        /// <summary>
        /// Size of the array.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Members of the array.
        /// </summary>
        IReadOnlyList<IValueRecord> Members { get; }

        /// <summary>
        /// Axis parameter code attribute.
        /// </summary>
        string AxisParameterCode { get; }
    }
}
