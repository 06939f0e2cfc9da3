using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

namespace ElvaRo.Infrastructure.Domain.Offiser;

/// <summary>
/// An adapter used to connect to a vehicle, such as a Vocom 2 or a RP1210 adapter.
/// </summary>
public class Vocom2Adapter : IAdapter
{
    public Vocom2Type Type { get; set; }

    public string IpAddress { get; set; }

    public AuthenticationMethod AuthenticationMethod { get; set; }

    /// <summary>
    /// This value is fixed per class and cannot be set, so it always reports Vocom2 here.
    /// </summary>
    public AdapterType AdapterType => AdapterType.Vocom2;
}

/// <summary>
/// An adapter used to connect to a vehicle, such as a Vocom 2 or a RP1210 adapter.
/// </summary>
public class GenericRp1210Adapter : IAdapter
{
    public string Name { get; set; }

    public string Description { get; set; }

    public string DeviceId { get; set; }

    public string Rp1210Name { get; set; }

    public string DllPath { get; set; }

    /// <summary>
    /// This value is fixed per class and always reports GenericRp1210.
    /// </summary>
    public AdapterType AdapterType => AdapterType.GenericRp1210;
}
