/*
 * Reports an invalid module, keeping the rejected ModuleType beside a caller-supplied message.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    public class ModuleValidationException : Exception
    {
        public ModuleType InvalidType { get; private set; }

        internal ModuleValidationException(string message, ModuleType type) : base(message)
        {
            InvalidType = type;
        }
    }
}
