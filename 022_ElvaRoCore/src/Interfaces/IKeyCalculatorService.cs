using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Calculates the key that unlocks a node from the seed it sent. An instance is bound to one name
/// by Initialize before any key is calculated.
/// </summary>
public interface IKeyCalculatorService : IDisposable
{
    void Initialize(string name);

    byte[] CalculateKey(byte[] seed, string mswPartnumber, byte accessLevel);

    byte[] CalculateKey(byte[] seed, string hwPartnumber);

    byte[] CalculateKey(byte[] seed, string pblPartnumber, IChassisIdentifier chassisId, INodeName nodeName, string programmingScriptId);
}
