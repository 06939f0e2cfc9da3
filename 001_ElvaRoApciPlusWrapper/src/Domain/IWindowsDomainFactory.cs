using Torronix.ApciPlus.Communication;
using ElvaRo.ApciPlus.Domain.GenericRp1210;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
///     Interface for creating instances of domain objects
/// </summary>
/// <seealso cref="IDomainFactory" />
internal interface IWindowsDomainFactory : IDomainFactory
{
    /// <summary>Creates an instance of <see cref="IGenericRp1210Adapter" />.</summary>
    /// <param name="name">The adapter name.</param>
    /// <param name="description">The adapter description.</param>
    /// <param name="deviceId">The adapter deviceId.</param>
    /// <param name="rp1210Name">The adapter rp1210Name.</param>
    /// <param name="rp1210Path">The adapter rp1210Path.</param>
    /// <returns>A new instance of <see cref="IGenericRp1210Adapter" />.</returns>
    IGenericRp1210Adapter CreateGenericRp1210Adapter(string name, string description, short deviceId,
        string rp1210Name, string rp1210Path);

    /// <summary>Creates an instance of <see cref="IGenericRp1210Adapter" />.</summary>
    /// <param name="src">The Apci GenericRp1210 adapter.</param>
    /// <returns>A new instance of <see cref="IGenericRp1210Adapter" />.</returns>
    IGenericRp1210Adapter CreateGenericRp1210Adapter(ElvaRoGenericRp1210Adapter src);
}
