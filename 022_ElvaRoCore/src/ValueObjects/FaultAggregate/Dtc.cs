namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a faults diagnostic trouble code.
    /// </summary>
    public class Dtc : IDtc
    {
        /// <summary>
        /// Gets or sets the high byte.
        /// </summary>
        /// <value>
        /// The high byte.
        /// </value>
        public byte HighByte { get; set; }

        /// <summary>
        /// Gets or sets the middle byte.
        /// </summary>
        /// <value>
        /// The middle byte.
        /// </value>
        public byte MiddleByte { get; set; }

        /// <summary>
        /// Gets or sets the failure component identifier.
        /// </summary>
        /// <value>
        /// The failure component identifier.
        /// </value>
        public ushort FailureComponentIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the DTC code as it appears on the ELC display.
        /// </summary>
        /// <value>
        /// The failure component identifier display value.
        /// </value>
        public string FailureComponentIdentifierDisplayValue { get; set; }

        /// <summary>
        /// Gets or sets the failure category.
        /// </summary>
        /// <value>
        /// The failure category.
        /// </value>
        public byte FailureCategory { get; set; }

        /// <summary>
        /// Gets or sets the failure sub type.
        /// </summary>
        /// <value>
        /// The failure sub type.
        /// </value>
        public byte FailureSubType { get; set; }

        /// <summary>
        /// Gets or sets the failure type byte.
        /// </summary>
        /// <value>
        /// The failure type byte.
        /// </value>
        public byte FailureTypeByte { get; set; }

        /// <summary>
        /// Gets or sets the system category.
        /// </summary>
        /// <value>
        /// The system category.
        /// </value>
        public byte SystemCategory { get; set; }

        /// <summary>
        /// Gets or sets the consecutive number.
        /// </summary>
        /// <value>
        /// The consecutive number.
        /// </value>
        public ushort ConsecutiveNumber { get; set; }
    }
}
