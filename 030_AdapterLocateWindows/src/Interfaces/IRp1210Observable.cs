/*
 * Streams RP1210 info entries as events tagged added, updated or removed.
 */
using AdapterLocate.Windows.Models.Events;

namespace AdapterLocate.Windows.Interfaces;

public interface IRp1210Observable
{
    IObservable<GenericRp1210InfoEvent> ListGenericRp1210Infos();
}
