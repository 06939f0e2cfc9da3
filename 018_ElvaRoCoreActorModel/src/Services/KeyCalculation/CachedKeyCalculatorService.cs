/*
 * Registers as the Cached key calculator through its attribute, but supports no operation:
 * Initialize and every CalculateKey overload throw OSNotSupportedException, and Dispose does
 * nothing.
 */
namespace ElvaRo.Core.ActorModel.Services.KeyCalculation;

using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

[KeyCalculator(KeyCalculatorType.Cached)]
internal class CachedKeyCalculatorService
    : IKeyCalculatorService
{
    public void Initialize(string name)
    {
        throw new OSNotSupportedException();
    }

    public byte[] CalculateKey(byte[] seed, string mswPartnumber, byte accessLevel)
    {
        throw new OSNotSupportedException();
    }

    public byte[] CalculateKey(byte[] seed, string hwPartnumber)
    {
        throw new OSNotSupportedException();
    }

    public byte[] CalculateKey(byte[] seed, string pblPartnumber, IChassisIdentifier chassisId, INodeName nodeName, string programmingScriptId)
    {
        throw new OSNotSupportedException();
    }

    /// <summary>
    /// Left empty because the class never acquires anything that would need releasing.
    /// </summary>
    public void Dispose()
    {
    }
}
