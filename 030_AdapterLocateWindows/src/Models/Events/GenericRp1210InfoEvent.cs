/*
 * Pairs one RP1210 info entry with the event type describing its change; both are set once and
 * read-only.
 */
using AdapterLocate.Commons.Models;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Models.Events;

/// <summary>
/// Instances are immutable after construction.
/// </summary>
public class GenericRp1210InfoEvent : ValueObjectBase<GenericRp1210InfoEvent>
{
    public GenericRp1210InfoEvent(IGenericRp1210Info genericRp1210Info, EventType eventType)
    {
        GenericRp1210Info = genericRp1210Info;
        EventType = eventType;
    }

    public IGenericRp1210Info GenericRp1210Info { get; }
    public EventType EventType { get; }
}
