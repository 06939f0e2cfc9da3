/*
 * Outcome codes from value validation: OK means the value is valid, and every other member names
 * the kind of failure.
 */
using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public enum ValidationResult
    {
        OK,
        MinValueExceeded,
        MaxValueExceeded,

        // String stuff
        InvalidStringLength,

        // Enum stuff
        IllegalEnumValue,

        // null stuff
        NullReference,

        Overflow,
        InvalidFormat,
        NotABoolean,

        NotInContext,
        InputValidationMismatch
    }

}
