/*
 * Adapts the wrapper library's key calculator interface to the core key calculator services. Each
 * call maps the wrapper's calculation type to the core calculator type and asks the factory for
 * the service cached under that name and type. It then forwards the seed and part number
 * unchanged. The PBL overload also maps the chassis identification and node name into core types
 * before forwarding.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

using ApciKeyCalculator = ElvaRo.ApciPlusWrapper.Domain.IKeyCalculator;
using ApciNodeName = ElvaRo.ApciPlusWrapper.Domain.INodeName;
using NodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using KeyCalculatorType = ElvaRo.Core.Interfaces.KeyCalculatorType;

namespace ElvaRo.Core.ActorModel.Services.KeyCalculation;

internal class ProxyKeyCalculator : ApciKeyCalculator
{
    private readonly IMapperService mapperService;
    private readonly IKeyCalculatorServiceFactory factory;

    public ProxyKeyCalculator(IMapperService mapperService, IKeyCalculatorServiceFactory factory)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(factory);

        this.mapperService = mapperService;
        this.factory = factory;
    }

    public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel)
    {
        var calculationType = mapperService.Map<KeyCalculatorType>(type);
        // The factory returns the same instance for a repeated name and type, and throws if no
        // service is registered for the mapped type.
        var service = factory.CreateKeyCalculatorService(name, calculationType);
        return service.CalculateKey(seed, mswPartnumber, accessLevel);
    }

    public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string hwPartnumber)
    {
        var calculationType = mapperService.Map<KeyCalculatorType>(type);
        var service = factory.CreateKeyCalculatorService(name, calculationType);
        return service.CalculateKey(seed, hwPartnumber);
    }

    public byte[] CalculateKey(
        KeyCalculationType type,
        string name,
        byte[] seed,
        string pblPartnumber,
        IChassisIdentification chassisId,
        ApciNodeName nodeName,
        string programmingScriptId)
    {
        var calculationType = mapperService.Map<KeyCalculatorType>(type);
        // All three mappings run before the service lookup, so a mapping failure throws before any
        // service is created or initialized.
        var chassisIdentifier = mapperService.Map<IChassisIdentifier>(chassisId);
        var mappedNodeName = mapperService.Map<NodeName>(nodeName);
        var service = factory.CreateKeyCalculatorService(name, calculationType);

        return service.CalculateKey(seed, pblPartnumber, chassisIdentifier, mappedNodeName, programmingScriptId);
    }
}
