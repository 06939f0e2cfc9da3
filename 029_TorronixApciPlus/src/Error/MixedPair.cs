/*
 * Pairs a parameter with its exception in a mutable struct; copies of the struct share both
 * referenced objects.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public struct MixedPair
    {
        public Torronix.ApciPlus.Architecture.Entities.IParameter Parameter;
        public Torronix.ApciPlus.Error.ParameterException Exception;
    }
}
