/*
 * Describes a Vocom2 adapter by type, IP address and authentication method. Its Name is the type,
 * two underscores, then the cleaned-up IP address.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

public class Vocom2Adapter : ValueObjectBase<Vocom2Adapter, IVocom2Adapter, IAdapter>, IVocom2Adapter
{
    public Vocom2Type Type { get; set; }

    public string IpAddress { get; set; }

    public AuthenticationMethod AuthenticationMethod { get; set; }

    public string Name => $"{Type}__{IpAddress.CleanUpAsActorName()}";

    public void Dispose()
    {
    }
}
