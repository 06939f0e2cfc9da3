using Torronix.ApciPlus.Communication;
using ElvaRo.ApciPlus.Domain.GenericRp1210;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using Microsoft.Extensions.DependencyInjection;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
///     Factory for creating instances of domain objects.
/// </summary>
/// <seealso cref="DomainFactory" />
/// <seealso cref="IWindowsDomainFactory" />
internal class WindowsDomainFactory : DomainFactory, IWindowsDomainFactory
{
    /// <summary>Initializes a new instance of the <see cref="WindowsDomainFactory" /> class.</summary>
    /// <param name="mapperService">MapperService</param>
    /// <param name="logger">The logger.</param>
    public WindowsDomainFactory(IMapperService mapperService, [FromKeyedServices("apciInfo")] ILogger logger)
        : base(mapperService, logger)
    {
    }

    /// <summary>Creates an instance of <see cref="IGenericRp1210Adapter" />.</summary>
    /// <param name="name">The adapter name.</param>
    /// <param name="description">The adapter description.</param>
    /// <param name="deviceId">The adapter deviceId.</param>
    /// <param name="rp1210Name">The adapter rp1210Name.</param>
    /// <param name="rp1210Path">The adapter rp1210Path.</param>
    /// <returns>A new instance of <see cref="IGenericRp1210Adapter" />.</returns>
    public IGenericRp1210Adapter CreateGenericRp1210Adapter(string name, string description, short deviceId,
        string rp1210Name, string rp1210Path)
    {
        // Builds a new library adapter from the given values and wraps it, using the factory's
        // mapper service and logger.
        return new GenericRp1210Adapter(MapperService, Logger, name, description, deviceId, rp1210Name, rp1210Path);
    }

    /// <summary>Creates an instance of <see cref="IGenericRp1210Adapter" />.</summary>
    /// <param name="src">The Apci GenericRp1210 adapter.</param>
    /// <returns>A new instance of <see cref="IGenericRp1210Adapter" />.</returns>
    public IGenericRp1210Adapter CreateGenericRp1210Adapter(ElvaRoGenericRp1210Adapter src)
    {
        // Wraps the given library adapter without copying it, so both share the same underlying
        // instance.
        return new GenericRp1210Adapter(MapperService, Logger, src);
    }
}
