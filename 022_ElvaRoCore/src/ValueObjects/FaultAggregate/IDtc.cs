/*
 * Breaks a diagnostic trouble code into its bytes and the fields taken from them, plus a display
 * string for the failure component identifier.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public interface IDtc
    {
        public byte HighByte { get; }

        public byte MiddleByte { get; }

        public ushort FailureComponentIdentifier { get; }

        public string FailureComponentIdentifierDisplayValue { get; }

        public byte FailureCategory { get; }

        public byte FailureSubType { get; }

        public byte FailureTypeByte { get; }

        public byte SystemCategory { get; }

        public ushort ConsecutiveNumber { get; }
    }
}
