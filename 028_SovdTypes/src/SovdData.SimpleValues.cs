/*
 * Immutable wrappers for the simple SOVD value kinds. Each implements ISovdValue by pairing a
 * fixed SovdDataType tag with a read-only Value that is set once in the constructor. Both members
 * are JsonIgnore, so Newtonsoft's default contract writes neither of them, and SovdData carries
 * its own converter instead.
 */
using Newtonsoft.Json;
using System;

namespace Sovd.Types;

public class SovdScalar : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Scalar;
        [Newtonsoft.Json.JsonIgnore]
        public double Value { get; }

        public SovdScalar(double value)
        {
            Value = value;
        }
}

public class SovdBlob : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Blob;
        [Newtonsoft.Json.JsonIgnore]
        public byte[] Value { get; }

        public SovdBlob(byte[] value)
        {
            // The array reference is stored as given, so later changes the caller makes to it show
            // through Value.
            Value = value;
        }

}

public class SovdBoolean : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Boolean;
        [Newtonsoft.Json.JsonIgnore]
        public bool Value { get; }

        public SovdBoolean(bool value)
        {
            Value = value;
        }

}

public class SovdDateTime : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.DateTime;
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset Value { get; }

        public SovdDateTime(DateTimeOffset value)
        {
            Value = value;
        }
}

public class SovdString : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.String;
    
        [Newtonsoft.Json.JsonIgnore]
        public string Value { get; }

    public SovdString(string value)
    {
        // No check is made, so a null string is stored as is.
        Value = value;
    }
}
