using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a J1587 fault status information.
    /// </summary>
    public class J1587FaultStatus
        : ValueObjectBase<J1587FaultStatus, IJ1587FaultStatus, IFaultStatus>, IJ1587FaultStatus
    {

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Active</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Active]; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; }

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Inactive</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Inactive]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactive { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is undefined.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Undefined]; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndefined => !IsActive && !IsInactive;

        /// <summary>
        /// Initializes a new instance of the <see cref="J1587FaultStatus"/> class.
        /// </summary>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        /// <param name="isInactive">if set to <c>true</c> [is inactive].</param>
        /// <exception cref="InvalidOperationException">isActive and isInactive are both true at the same time</exception>
        public J1587FaultStatus(bool isActive, bool isInactive)
        {
            // Active and inactive are mutually exclusive. If neither is set, the status counts as
            // Undefined.
            if (isActive && isInactive)
            {
                throw new InvalidOperationException("isActive and isInactive are both true at the same time");
            }

            IsActive = isActive;
            IsInactive = isInactive;
        }
    }
}
