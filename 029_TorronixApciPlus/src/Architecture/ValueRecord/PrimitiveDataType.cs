using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Data types of primitive records; the numbers are fixed codes, so changing them changes what
    /// stored codes mean.
    /// </summary>
    public enum PrimitiveDataType
    {
        // data types consist of primitive data types and 
        // pointers that only indicate what type of data is stored 
        None = 0,

        // unsigned integer (8 bits)
        uInt8 = 1,

        // unsigned integer (16 bits)
        uInt16 = 2,

        // unsigned integer (32 bits)
        uInt32 = 3,

        // unsigned integer (64 bits)
        uInt64 = 4,

        // signed integer (8 bits)
        sInt8 = 5,

        // signed integer (16 bits)
        sInt16 = 6,

        // signed integer (32 bits)
        sInt32 = 7,

        // signed integer (64 bits)
        sInt64 = 8,

        // boolean
        boolean = 9,

        // float (32 bits)
        float32 = 10,

        // float (64 bits)
        float64 = 11,

        // C string
        utf8 = 12,

        // unicode string
        utf16 = 13,

        // iso8859-1 string
        iso8859_1 = 14,

        // ISO date format yyyyMMddTHHmmss.SSSZZZZZ
        // https://www.w3.org/TR/NOTE-datetime
        DateTime = 15
    }
}
