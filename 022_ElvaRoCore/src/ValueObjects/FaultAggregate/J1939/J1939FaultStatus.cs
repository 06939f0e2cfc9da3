using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939
{
    /// <summary>
    /// Represents a J1939 fault status information.
    /// </summary>
    public class J1939FaultStatus
        : ValueObjectBase<J1939FaultStatus, IJ1939FaultStatus, IFaultStatus>, IJ1939FaultStatus
    {
        /// <summary>
        /// One state value drives all three flags, so exactly one of IsActive, IsInactive and
        /// IsUndefined is true at any time.
        /// </summary>
        private readonly J1939FaultState state;

        /// <summary>
        /// Initializes a new instance of the <see cref="J1939FaultStatus"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        public J1939FaultStatus(J1939FaultState state)
        {
            this.state = state;
        }

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Active</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive => state == J1939FaultState.Active;

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Inactive</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is inactive; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactive => state == J1939FaultState.Inactive;

        /// <summary>
        /// Gets a value indicating whether this fault is of an <c>unknown</c> state.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is undefined; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndefined => state == J1939FaultState.Undefined;
    }
}
