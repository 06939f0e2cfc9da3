/*
 * Resolves key calculator services by name and calculator type, caching each one under a combined
 * key so repeated requests return the same instance. The lookup picks the first registered service
 * whose class carries a matching KeyCalculator attribute and initializes it with the name.
 */
using System.Collections.Concurrent;
using System.Reflection;

using Microsoft.Extensions.DependencyInjection;

using ElvaRo.Core.Interfaces;

using KeyCalculatorAttributeType = ElvaRo.Core.ActorModel.Services.KeyCalculation.KeyCalculatorAttribute;
using KeyCalculatorType = ElvaRo.Core.Interfaces.KeyCalculatorType;

namespace ElvaRo.Core.ActorModel.Services.KeyCalculation;

internal class KeyCalculatorServiceFactory : IKeyCalculatorServiceFactory
{
    private readonly IServiceProvider serviceProvider;
    private readonly object lockThis = new();
    private readonly ConcurrentDictionary<string, IKeyCalculatorService> cache = [];

    public KeyCalculatorServiceFactory(IServiceProvider serviceProvider)
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        this.serviceProvider = serviceProvider;
    }

    public IKeyCalculatorService CreateKeyCalculatorService(string name, KeyCalculatorType type)
    {
        // The lock makes the check, creation and insertion one step, so concurrent callers asking
        // for the same key never initialize two services. Example: name "ECU1" with type Online is
        // cached under "ECU1_Online".
        lock (lockThis)
        {
            var key = $"{name}_{type}";
            if (cache.TryGetValue(key, out var service))
            {
                return service;
            }

            var keyCalculatorService = GetKeyCalculatorService(name, type);
            cache[key] = keyCalculatorService;
            return keyCalculatorService;
        }
    }

    private IKeyCalculatorService GetKeyCalculatorService(string name, KeyCalculatorType type)
    {
        // Reads the attribute only from the concrete class, not from its base classes; a service
        // whose class lacks the attribute is never selected.
        var keyCalculatorService = serviceProvider
            .GetServices<IKeyCalculatorService>()
            .Select(s => new
            {
                s,
                kca = s.GetType().GetCustomAttribute<KeyCalculatorAttributeType>(false)
            })
            .Where(a => a.kca is not null && a.kca.Type == type)
            .Select(a => a.s)
            .FirstOrDefault();

        if (keyCalculatorService is null)
        {
            // Nothing is cached when this throws, so a later call with the same key searches
            // again.
            throw new ArgumentOutOfRangeException(
                $"There is NO '{nameof(IKeyCalculatorService)}' registered for '{type}'.");
        }

        keyCalculatorService.Initialize(name);
        return keyCalculatorService;
    }
}
