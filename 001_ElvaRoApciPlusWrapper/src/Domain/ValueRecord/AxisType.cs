namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// X, Y and Z are numbered 0 to 2 by position; Other holds text labels rather than a numeric
    /// axis.
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Axis represents x axis.
        /// </summary>
        X,

        /// <summary>
        /// Axis represents y axis.
        /// </summary>
        Y,

        /// <summary>
        /// Axis represents z axis.
        /// </summary>
        Z,

        /// <summary>
        /// Axis is just a text string axis.
        /// </summary>
        Other
    }
}
