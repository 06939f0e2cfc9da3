using System;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Indicates that an IOCTL operation has failed to execute. Most typically caused by not being connected to a UWA
/// </summary>
public class IoctlException : Exception
{
    /// <summary>
    /// Create a new instance of <see cref="IoctlException"/>
    /// </summary>
    /// <param name="ioctlId">The id of the ioctl operation</param>
    /// <param name="returnCode">The result of the ioctl operation</param>
    /// <param name="function">The name of the function such as "read" or "write"</param>
    public IoctlException(uint ioctlId, short returnCode, string function)
        : base(string.Format("Trying to {0} faile with code {1}. IoctlId={2:X}", function, returnCode, ioctlId))
    {
    }
}
