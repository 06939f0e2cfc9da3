/*
 * Holds an SOVD adapter's IP address and access URL. Its Name is the cleaned-up IP address, and
 * Dispose does nothing.
 */
using System.Net.Security;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;

public class SovdAdapter : ValueObjectBase<SovdAdapter, ISovdAdapter, IAdapter>, ISovdAdapter
{
    public string IpAddress { get; set; }

    public string AccessUrl { get; set; }

    public string Name => IpAddress.CleanUpAsActorName();

    public void Dispose()
    {
    }
}
