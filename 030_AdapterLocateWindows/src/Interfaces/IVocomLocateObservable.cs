/*
 * Streams Vocom2 info events, polling at the given refresh rate.
 */
using AdapterLocate.Windows.Models.Events;

namespace AdapterLocate.Windows.Interfaces;

public interface IVocomLocateObservable
{
    IObservable<Vocom2InfoEvent> ListVocom2Infos(TimeSpan refreshRate);
}
