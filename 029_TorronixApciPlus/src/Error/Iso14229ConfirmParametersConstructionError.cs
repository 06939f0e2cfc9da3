/*
 * Reports a failure to build ISO 14229 confirm parameters. Its constructors are internal, so only
 * this assembly can raise it.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class Iso14229ConfirmParametersConstructionError : Exception
    {
        internal Iso14229ConfirmParametersConstructionError(string message)
            : base(message)
        {
        }

        internal Iso14229ConfirmParametersConstructionError(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
