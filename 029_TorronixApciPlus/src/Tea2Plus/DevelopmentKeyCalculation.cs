/*
 * Development key calculation by ones' or two's complement.
 */
using System.Xml.Serialization;

namespace Torronix.ApciPlus.Tea2Plus;

public enum DevelopmentKeyCalculation
{
    OnesComplement, TwosComplement
}
