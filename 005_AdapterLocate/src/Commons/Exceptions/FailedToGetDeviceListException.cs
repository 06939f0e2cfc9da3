/*
 * Exception type for failures to obtain a device list, with the four standard constructors,
 * including the serialization one, each passing its arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace AdapterLocate.Commons.Exceptions;

[Serializable]
public class FailedToGetDeviceListException : Exception
{
    public FailedToGetDeviceListException()
    {
    }

    protected FailedToGetDeviceListException(
        SerializationInfo info,
        StreamingContext context)
        : base(info, context)
    {
    }

    public FailedToGetDeviceListException(string message)
        : base(message)
    {
    }

    public FailedToGetDeviceListException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
