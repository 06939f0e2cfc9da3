using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception for RequestParameter wrong type.
    /// </summary>
    internal class RequestParameterWrongType
    {
    }
}
