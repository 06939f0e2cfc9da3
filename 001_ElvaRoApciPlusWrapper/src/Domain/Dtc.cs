/*
 * Holds one Dtc as separate byte and ushort fields, plus display text for
 * FailureComponentIdentifier; nothing here checks or combines the fields.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Dtc : IDtc
    {
        public byte HighByte { get; set; }
        public byte MiddleByte { get; set; }
        public ushort FailureComponentIdentifier { get; set; }
        public string FailureComponentIdentifierDisplayValue { get; set; }
        public byte FailureCategory { get; set; }
        public byte FailureSubType { get; set; }
        public byte FailureTypeByte { get; set; }
        public byte SystemCategory { get; set; }
        public ushort ConsecutiveNumber { get; set; }
    }
}
