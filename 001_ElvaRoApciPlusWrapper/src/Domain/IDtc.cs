/*
 * A DTC split into named parts: high and middle bytes, a failure component identifier with its
 * display text, failure category, subtype and type byte, system category, and a consecutive
 * number.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDtc
    {
        byte HighByte { get; }
        byte MiddleByte { get; }
        ushort FailureComponentIdentifier { get; }
        string FailureComponentIdentifierDisplayValue { get; }
        byte FailureCategory { get; }
        byte FailureSubType { get; }
        byte FailureTypeByte { get; }
        byte SystemCategory { get; }
        ushort ConsecutiveNumber { get; }
    }
}
