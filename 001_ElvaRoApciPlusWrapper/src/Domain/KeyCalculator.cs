/*
 * Routes seed-to-key calculations for two key-calculator interfaces to a proxy calculator. The
 * overloads that take the ElvaRo.ApciPlus.Interfaces key type convert that type through the mapper
 * service. They then call the matching overload that takes the other key type. That overload hands
 * every argument unchanged to the proxy, so no key is computed in this class.
 */
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Exceptions;
using AutoMapper;

namespace ElvaRo.ApciPlusWrapper.Domain;

internal class KeyCalculator : IKeyCalculator, ElvaRo.ApciPlus.Interfaces.IKeyCalculator
{
    private readonly IMapperService mapperService;
    private readonly IKeyCalculator proxyKeyCalculator;

    /// <summary>
    /// Both dependencies are required; a null argument throws ArgumentNullException.
    /// </summary>
    public KeyCalculator(IMapperService mapperService, IKeyCalculator proxyKeyCalculator)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(proxyKeyCalculator);

        this.mapperService = mapperService;
        this.proxyKeyCalculator = proxyKeyCalculator;
    }

    public byte[] CalculateKey(ElvaRo.ApciPlus.Interfaces.KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel)
    {
        // Mapping the type is what makes the call below resolve to the forwarding overload;
        // passing the original type would resolve back to this same method.
        var keyCalculationType = this.mapperService.Map<KeyCalculationType>(type);

        return this.CalculateKey(keyCalculationType, name, seed, mswPartnumber, accessLevel);
    }

    public byte[] CalculateKey(ElvaRo.ApciPlus.Interfaces.KeyCalculationType type, string name, byte[] seed, string hwPartnumber)
    {
        var keyCalculationType = this.mapperService.Map<KeyCalculationType>(type);

        return this.CalculateKey(keyCalculationType, name, seed, hwPartnumber);
    }

    public byte[] CalculateKey(ElvaRo.ApciPlus.Interfaces.KeyCalculationType type, string name, byte[] seed, string pblPartnumber, string chassisId, Torronix.ApciPlus.Tea2Plus.Entities.NodeName nodeName, string programmingScriptId)
    {
        var keyCalculationType = this.mapperService.Map<KeyCalculationType>(type);

        // This overload receives only a chassis id string, so the identification object is built
        // from that value alone.
        var chassisIdentification = new ChassisIdentification
        {
            ChassisId = chassisId,
        };

        // The node name arrives as the Torronix entity and is mapped to INodeName, the parameter
        // type the forwarding overload expects.
        var torronixNodeName = this.mapperService.Map<INodeName>(nodeName);

        return this.CalculateKey(keyCalculationType, name, seed, pblPartnumber, chassisIdentification, torronixNodeName, programmingScriptId);
    }

    /// <summary>
    /// Forwarding overloads: each returns the proxy's key bytes directly, with no checks or
    /// mapping.
    /// </summary>
    public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel)
    {
        return this.proxyKeyCalculator.CalculateKey(type, name, seed, mswPartnumber, accessLevel);
    }

    public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string hwPartnumber)
    {
        return this.proxyKeyCalculator.CalculateKey(type, name, seed, hwPartnumber);
    }

    public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string pblPartnumber, IChassisIdentification chassisId, INodeName nodeName, string programmingScriptId)
    {
        return this.proxyKeyCalculator.CalculateKey(type, name, seed, pblPartnumber, chassisId, nodeName, programmingScriptId);
    }
}
