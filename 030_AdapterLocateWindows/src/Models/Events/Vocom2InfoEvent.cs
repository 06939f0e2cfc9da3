/*
 * Pairs one Vocom2 info entry with its event type; both values are fixed at construction.
 */
using AdapterLocate.Commons.Models;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Models.Events;

public class Vocom2InfoEvent : ValueObjectBase<Vocom2InfoEvent>
{
    public Vocom2InfoEvent(IVocom2Info vocom2Info, EventType eventType)
    {
        Vocom2Info = vocom2Info;
        EventType = eventType;
    }

    public IVocom2Info Vocom2Info { get; }
    public EventType EventType { get; }
}
