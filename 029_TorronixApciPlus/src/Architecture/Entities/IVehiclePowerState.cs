using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// Power state as read from the vehicle; Value is only meaningful when HasValue is true and
    /// HasError is false.
    /// </summary>
    public interface IVehiclePowerState
    {
        /// <summary>
        /// Gets a value indicating that a error occured
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Gets a value indicating that a value for the power state is present
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Gets the power state
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Gets a value indicating whether communicating vehicle may be put to sleep
        /// or if it should remain awake
        /// </summary>
        bool ReadyToCommunicate { get; }

        /// <summary>
        /// Gets the node id of the ecu that answers to a stay awake request. When multiple ecus answers
        /// different ready to communicate that would otherwise to to a conflict then select the
        /// best preferred ecu to take the response from
        /// </summary>
        INodeId RespondingNode { get; }
    }
}
