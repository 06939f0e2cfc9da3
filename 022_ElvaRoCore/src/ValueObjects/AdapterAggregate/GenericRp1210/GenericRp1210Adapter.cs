/*
 * Describes an RP1210 adapter. Its Name is the cleaned-up adapter name, an underscore and the
 * device id (device 3 gives a name ending in "_3"), and Dispose does nothing.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;

public class GenericRp1210Adapter : ValueObjectBase<GenericRp1210Adapter, IGenericRp1210Adapter, IAdapter>, IGenericRp1210Adapter
{
    public string Name => $"{AdapterName.CleanUpAsActorName()}_{DeviceId}";
    public string AdapterName { get; set; }
    public string Description { get; set; }
    public short DeviceId { get; set; }
    public string Rp1210Name { get; set; }
    public string DllPath { get; set; }

    public void Dispose()
    {
    }
}
