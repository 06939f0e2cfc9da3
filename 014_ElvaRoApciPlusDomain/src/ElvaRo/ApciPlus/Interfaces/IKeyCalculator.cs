/*
 * Declares turning a seed into a key in a KeyCalculationType mode, with overloads that differ in
 * the part-number inputs used.
 */
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlus.Interfaces;

public enum KeyCalculationType
{
    Online,
    Cached,
}

public interface IKeyCalculator
{
    byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel);
    byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string hwPartnumber);
    /// <summary>
    /// Takes the same part-number, chassis, node and script inputs as GetPblSecurityData.
    /// </summary>
    byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string pblPartnumber, string chassisId, NodeName nodeName, string programmingScriptId);
}
