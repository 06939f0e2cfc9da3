using System.Collections.Concurrent;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models.Events;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Services;

/// <summary>
/// Keeps a live cache of the RP1210 vendors with reachable devices, keyed by the vendor's RP1210
/// name and fed by the RP1210 observable; the subscription starts in the constructor and ends on
/// dispose.
/// </summary>
public class Rp1210Locate : IRp1210Locate
{
    private readonly ConcurrentDictionary<string, IGenericRp1210Info> infoCache = new(StringComparer.OrdinalIgnoreCase);
    private readonly IDisposable rp1210Disposable;
    private bool isDisposed;

    public Rp1210Locate(IRp1210Observable rp1210Observable)
    {
        ArgumentNullException.ThrowIfNull(rp1210Observable);

        rp1210Disposable = rp1210Observable
            .ListGenericRp1210Infos()
            .Subscribe(rp1210Event =>
            {
                var info = rp1210Event.GenericRp1210Info;

                switch (rp1210Event.EventType)
                {
                    case EventType.Added:
                    case EventType.Updated:
                        infoCache[info.Rp1210Name] = info;
                        break;
                    case EventType.Removed:
                        infoCache.TryRemove(info.Rp1210Name, out _);
                        break;
                }
            }, error =>
            {
            });
    }

    public IReadOnlyList<IAdapterInfo> ListAdapters()
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return infoCache
            .Values
            .OrderBy(x => x.Rp1210Name)
            .ToList();
    }

    public void Dispose()
    {
        if (isDisposed)
        {
            return;
        }

        rp1210Disposable.Dispose();
        infoCache.Clear();

        isDisposed = true;
    }
}
