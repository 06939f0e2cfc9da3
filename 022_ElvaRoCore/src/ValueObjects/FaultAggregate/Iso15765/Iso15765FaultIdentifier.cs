using ElvaRo.SharedKernel.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Represents a fault identifier object.
    /// </summary>
    public class Iso15765FaultIdentifier : ValueObjectBase<Iso15765FaultIdentifier, IIso15765FaultIdentifier, IFaultIdentifier>, IIso15765FaultIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultIdentifier"/> class.
        /// </summary>
        /// <param name="dtc">The DTC.</param>
        public Iso15765FaultIdentifier(uint dtc)
        {
            // This takes the 3 low bytes of the DTC and ignores the top byte. For example,
            // 0x00C15500 gives high 0xC1, middle 0x55 and failure type 0x00.
            HighByte = (byte)(dtc >> 16);
            MiddleByte = (byte)(dtc >> 8);
            FailureTypeByte = (byte)dtc;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultIdentifier"/> class.
        /// </summary>
        /// <param name="systemCodeCategory">The system code category.</param>
        /// <param name="consecutiveValue">The consecutive value.</param>
        /// <param name="failureTypeByte">The failure type byte.</param>
        public Iso15765FaultIdentifier(string systemCodeCategory, ushort consecutiveValue, byte failureTypeByte)
        {
            // This must run before the middle byte is set. It validates the category and packs the
            // upper 4 bits of consecutiveValue into the low nibble of the high byte.
            HighByte = CalculateHighByte(systemCodeCategory, consecutiveValue);
            MiddleByte = (byte)(consecutiveValue & 0xFF);
            FailureTypeByte = failureTypeByte;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultIdentifier"/> class.
        /// </summary>
        public Iso15765FaultIdentifier(byte highByte, byte middleByte, byte failureTypeByte)
        {
            HighByte = highByte;
            MiddleByte = middleByte;
            FailureTypeByte = failureTypeByte;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultIdentifier"/> class.
        /// </summary>
        /// <param name="displayValue">The DTC value.</param>
        public Iso15765FaultIdentifier(string displayValue, byte failureTypeByte)
        {
            // The display value must be exactly 5 characters: a letter, one category digit and 3
            // hex digits.
            if (string.IsNullOrEmpty(displayValue) || displayValue.Length != 5)
            {
                throw new ArgumentException("Invalid FailureComponentIdentifierDisplayValue format.");
            }

            char categoryChar = displayValue[0];
            // int.Parse throws a FormatException for a non-digit. The digit itself is not
            // range-checked here, unlike CalculateHighByte.
            int categoryDigit = int.Parse(displayValue[1].ToString());
            int category = categoryChar switch
            {
                'P' => categoryDigit,
                'C' => categoryDigit + 4,
                'B' => categoryDigit + 8,
                'U' => categoryDigit + 12,
                _ => throw new ArgumentException($"Invalid category in display value: {categoryChar}")
            };
            // This parses the last 3 characters as hex, giving 0-0xFFF. For example, "C0155" has
            // category 4 (C) and value 0x155, which gives the component 0x4155, so the high byte
            // is 0x41 and the middle byte 0x55.
            int consecutiveValue = int.Parse(displayValue.Substring(2, 5 - 2), System.Globalization.NumberStyles.HexNumber);
            // The category sits in the top 4 bits. If the category digit is 4 or more, it spills
            // into the next letter's range, because nothing checks it.
            var failureComponent = (ushort)((category << 12) | consecutiveValue);
            var high = (byte)(failureComponent >> 8);
            var middle = (byte)(failureComponent & 0xFF);
            HighByte = high;
            MiddleByte = middle;
            FailureTypeByte = failureTypeByte;
            FailureComponentIdentifierDisplayValue = displayValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultIdentifier"/> class.
        /// </summary>
        public Iso15765FaultIdentifier(byte highByte, byte middleByte, byte failureTypeByte, string doid)
            : this(highByte, middleByte, failureTypeByte)
        {
            // The DOID is set only through this overload. Doid has no setter, so in every other
            // case it stays null.
            Doid = doid;
        }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <value>
        /// The protocol.
        /// </value>
        public ProtocolType Protocol => ProtocolType.Iso15765;

        /// <summary>
        /// Gets or sets the diagnostic object identifier (DOID).
        /// </summary>
        /// <value>
        /// The diagnostic object identifier.
        /// </value>
        public string DiagnosticObjectIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the DTC failure type byte.
        /// </summary>
        /// <value>
        /// The failure type byte.
        /// </value>
        public byte FailureTypeByte { get; set; }

        /// <summary>
        /// Gets or sets the DTC code as it appears on the ELC display.
        /// </summary>
        /// <value>
        /// The display value.
        /// </value>
        public string FailureComponentIdentifierDisplayValue { get; set; }

        /// <summary>
        /// Gets or sets the node identifier.
        /// </summary>
        /// <value>
        /// The architecture element identifier.
        /// </value>
        public IIso15765NodeId NodeId { get; set; }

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
        /// Gets the DOID.
        /// </summary>
        /// <value>
        /// The DOID.
        /// </value>
        public string Doid { get; }

        /// <summary>
        /// Gets the system category.
        /// </summary>
        /// <value>
        /// The system category.
        /// </value>
        public byte SystemCategory => (byte)((HighByte & 0b11110000) >> 4);

        /// <summary>
        /// Gets the consecutive number.
        /// </summary>
        /// <value>
        /// The consecutive number.
        /// </value>
        public ushort ConsecutiveNumber => (ushort)((HighByte & 0x0F) << 8 | MiddleByte);

        /// <summary>
        /// Gets the failure category.
        /// </summary>
        /// <value>
        /// The failure category.
        /// </value>
        public byte FailureCategory => (byte)(FailureTypeByte >> 4);

        /// <summary>
        /// Gets the failure sub type.
        /// </summary>
        /// <value>
        /// The failure sub type.
        /// </value>
        public byte FailureSubType => (byte)(FailureTypeByte & 0x0F);

        /// <summary>
        /// Gets the failure component identifier.
        /// </summary>
        /// <value>
        /// The failure component identifier.
        /// </value>
        public ushort FailureComponentIdentifier => (ushort)((HighByte << 8) | MiddleByte);

        /// <summary>
        /// Gets the DTC code as it appears in FW Tool.
        /// </summary>
        public string RawDtc => $"{HighByte:X2}{MiddleByte:X2}{FailureTypeByte:X2}";

        /// <summary>
        /// Checks for equality of two objects.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality uses only the three raw bytes, so the display value, DOID and node are
            // ignored. GetHashCode follows the same rule.
            return obj is Iso15765FaultIdentifier identifier && HighByte == identifier.HighByte && MiddleByte == identifier.MiddleByte && FailureTypeByte == identifier.FailureTypeByte;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // This packs the three bytes into 24 bits. The result is unique for each distinct
            // identifier, so equal values always hash equally.
            return (HighByte << 16) + (MiddleByte << 8) + FailureTypeByte;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // FailureComponentIdentifierDisplayValue is set only by the display-value constructor,
            // so for other instances this text starts with an empty part.
            return $"{FailureComponentIdentifierDisplayValue} FTB {FailureTypeByte:X2} (0x{HighByte:x2}{MiddleByte:x2}{FailureTypeByte:x2})";
        }

        private static byte CalculateHighByte(string category, ushort consecutiveValue)
        {
            var categoryNormalized = category.Trim();
            // The trimmed category must be a letter followed by one digit, as in "P0".
            if (categoryNormalized.Length != 2)
            {
                throw new ArgumentException("Invalid length of Code Category", nameof(category));
            }

            // The consecutive value is limited to 12 bits (0-0xFFF). Its top 4 bits go into the
            // high byte.
            if ((consecutiveValue & 0xF000) != 0)
            {
                throw new ArgumentException("Consecutive value is too large", nameof(consecutiveValue));
            }

            // The letter sets bits 7-6 of the high byte: P=0, C=1, B=2, U=3.
            byte categoryByte = categoryNormalized[0] switch
            {
                'P' => 0b00000000,
                'C' => 0b01000000,
                'B' => 0b10000000,
                'U' => 0b11000000,
                _ => throw new ArgumentException("Invalid Code Category", nameof(category))
            };

            if (!byte.TryParse(categoryNormalized[1..], out var categoryNumber))
            {
                throw new ArgumentException("Invalid Code Category", nameof(category));
            }

            // The digit must be 0-3 so that it fits in bits 5-4. For example, "B1" with 0x234
            // gives the high byte 0x80|0x10|0x02=0x92.
            if (categoryNumber > 3)
            {
                throw new ArgumentException("Invalid Code Category", nameof(category));
            }

            categoryByte |= (byte)(categoryNumber << 4);
            return (byte)(categoryByte | ((consecutiveValue & 0x0F00) >> 8));
        }
    }
}
