using System;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// No vendor unit is known at the requested address.
/// </summary>
public class VendorEcuNotSupportedException : Exception
{
    public VendorEcuNotSupportedException(string message)
        : base(message)
    {
    }
}
