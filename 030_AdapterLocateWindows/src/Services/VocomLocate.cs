/*
 * Keeps a cache of adapter information that is updated in the background by a polling observable,
 * and returns snapshots of that cache on request. The constructor subscribes with a one-second
 * refresh. Each Added, Updated or Removed event then edits the cache, which is keyed by serial
 * number. GetDeviceListEx only reads the cache and never queries the device. Dispose(true) clears
 * the cache and ends the subscription, and GetDeviceListEx throws ObjectDisposedException after
 * that.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Commons.Services;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models.Events;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Services;

public class VocomLocate : VocomLocateBase, IVocomLocate
{
    private readonly IVocomLocateObservable vocomLocateObservable;
    /// <summary>
    /// Keyed by serial number, so one adapter has at most one entry. It is concurrent because the
    /// subscription callback may write it while GetDeviceListEx reads it.
    /// </summary>
    private readonly ConcurrentDictionary<string, IVocom2Info> infoCache = new();
    private bool isDisposed;

    private IDisposable vocom2Disposable;

    public VocomLocate(
        IVocomLocateObservable vocomLocateObservable,
        IHttpClientProxy httpClientProxy,
        ISlpParser slpParser)
        : base(slpParser, httpClientProxy)
    {
        this.vocomLocateObservable = vocomLocateObservable ?? throw new ArgumentNullException(nameof(vocomLocateObservable));

        InitializeVocom2Observer(TimeSpan.FromSeconds(1));
    }

    public override void Dispose(bool isDisposing)
    {
        if (isDisposing)
        {
            infoCache.Clear();
            vocom2Disposable?.Dispose();

            isDisposed = true;
        }
    }

    /// <summary>
    /// Returns a copy ordered by serial number, so callers can enumerate it while the cache keeps
    /// changing. An empty cache gives an empty list.
    /// </summary>
    public override IReadOnlyList<IAdapterInfo> GetDeviceListEx()
    {
        CheckIfDisposed();

        return infoCache
            .Values
            .Distinct()
            .OrderBy(x => x.SerialNumber)
            .ToList();
    }

    private void CheckIfDisposed()
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
    }

    private void InitializeVocom2Observer(TimeSpan refreshRate)
    {
        vocom2Disposable = vocomLocateObservable
            .ListVocom2Infos(refreshRate)
            // A failed fetch ends the stream: the cache is emptied and polling starts again
            // after one refresh period.
            .Do(_ => { }, _ => infoCache.Clear())
            .RetryWhen(errors => errors.Delay(refreshRate))
            .Subscribe(vocom2Event =>
            {
                switch (vocom2Event.EventType)
                {
                    case EventType.Added:
                        // TryAdd leaves an existing entry with the same serial number unchanged.
                        infoCache.TryAdd(vocom2Event.Vocom2Info.SerialNumber, vocom2Event.Vocom2Info);
                        break;
                    case EventType.Updated:
                        // The entry is replaced only if it still equals the value read just before
                        // in the same statement.
                        infoCache.TryUpdate(vocom2Event.Vocom2Info.SerialNumber, vocom2Event.Vocom2Info, infoCache[vocom2Event.Vocom2Info.SerialNumber]);
                        break;
                    case EventType.Removed:
                        infoCache.TryRemove(vocom2Event.Vocom2Info.SerialNumber, out _);
                        break;
                }
            }, error =>
            {
            });
    }
}
