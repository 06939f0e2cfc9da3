namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// Vehicle mode as read from the vehicle; check HasValue before using Value, and check
    /// HasConflicts when nodes disagree.
    /// </summary>
    public interface IVehicleMode
    {
        /// <summary>
        /// Gets a value that indicates indicates that an operation resulted in conflicts
        /// </summary>
        bool HasConflicts { get; }

        /// <summary>
        /// Gets a value that indicates that an operation resulted in errors
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Gets a value that indicates that a value is present
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Gets the vehicle mode
        /// </summary>
        object Value { get; }
    }
}
