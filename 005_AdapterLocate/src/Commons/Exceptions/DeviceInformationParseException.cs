/*
 * Exception type for failures to turn adapter data into device information, with the four standard
 * constructors, including the serialization one, each passing its arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace AdapterLocate.Commons.Exceptions;

[Serializable]
public class DeviceInformationParseException : Exception
{
    public DeviceInformationParseException()
    {
    }

    protected DeviceInformationParseException(
        SerializationInfo info,
        StreamingContext context)
        : base(info, context)
    {
    }

    public DeviceInformationParseException(string message)
        : base(message)
    {
    }

    public DeviceInformationParseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
