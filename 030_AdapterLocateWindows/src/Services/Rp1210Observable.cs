/*
 * Turns the RP1210 vendor entries returned by the file reader into one stream of Added, Removed
 * and Updated events. Subscribing to the combined stream at once subscribes to a per-vendor stream
 * for each entry, and their events are forwarded to the observer under a shared lock. A vendor
 * that cannot auto-detect produces a single Added event carrying its entry as read. A vendor that
 * can auto-detect gets a driver service from the factory and a one-second poll that connects to
 * and disconnects from each listed device, reporting any change in the set of devices that answer.
 * Each polled event carries a JSON round-trip copy of the vendor entry, so events do not share the
 * reader's objects.
 */
using AdapterLocate.Windows.Interfaces;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AdapterLocate.Commons.Interfaces;

namespace AdapterLocate.Windows.Services
{
    /// <summary>
    /// This class will be used to create an event stream from a set of RP1210 .ini files
    /// </summary>
    /// <since>4.6.0.0</since>
    [PublicAPI]
    public class Rp1210Observable : IRp1210Observable
    {
        /// <summary>
        /// Supplies the vendor entries that ListGenericRp1210Infos enumerates on each subscription.
        /// </summary>
        private readonly IRp1210FileReader rp1210FileReader;

        /// <summary>
        /// Used only by DeepClone, to copy vendor entries through a serialize and deserialize round
        /// trip.
        /// </summary>
        private readonly IJsonSerializer jsonSerializer;

        /// <summary>
        /// Creates one driver service per auto-detecting vendor subscription, and that subscription
        /// disposes it.
        /// </summary>
        private readonly IRp1210ServiceFactory rp1210ServiceFactory;

        /// <summary>
        /// This constructor will be used to setup the RP1210 observable object.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// The parameter <paramref name="rp1210FileReader"/> is null.
        /// <para>-or-</para>
        /// The parameter <paramref name="jsonSerializer"/> is null.
        /// <para>-or-</para>
        /// The parameter <paramref name="rp1210ServiceFactory"/> is null.
        /// </exception>
        public Rp1210Observable(IRp1210FileReader rp1210FileReader, IJsonSerializer jsonSerializer, IRp1210ServiceFactory rp1210ServiceFactory)
        {
            if (rp1210FileReader == null)
            {
                throw new ArgumentNullException(nameof(rp1210FileReader));
            }
            if (jsonSerializer == null)
            {
                throw new ArgumentNullException(nameof(jsonSerializer));
            }
            if (rp1210ServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(rp1210ServiceFactory));
            }

            this.rp1210FileReader = rp1210FileReader;

            this.jsonSerializer = jsonSerializer;

            this.rp1210ServiceFactory = rp1210ServiceFactory;
        }

        /// <summary>
        /// Each subscriber causes a fresh read of the vendor entries, with its own per-vendor
        /// subscriptions and driver services.
        /// </summary>
        public IObservable<Models.Events.GenericRp1210InfoEvent> ListGenericRp1210Infos()
        {
            return Observable.Create<Models.Events.GenericRp1210InfoEvent>
            (
                delegate(IObserver<Models.Events.GenericRp1210InfoEvent> observer)
                {
                    // The per-vendor streams fire from their own timer callbacks, so this lock
                    // keeps calls to the observer one at a time, as observers expect.
                    var gate = new object();

                    // ToList makes every vendor subscription start now rather than lazily, and
                    // keeps the handles for the disposal below.
                    List<IDisposable> disposableList = 
                        rp1210FileReader.GetRp1210InfoByVendor().Select(delegate(Dordera.ProdCom.Types.Model.Device.IGenericRp1210Info info)
                        {
                            // The error handler is empty, so an error in one vendor's stream ends
                            // only that stream and is not passed on. The combined stream never
                            // calls OnCompleted itself, so it runs until it is disposed.
                            return CreateObservableOnVendor(info).Subscribe
                            (
                                delegate(Models.Events.GenericRp1210InfoEvent next)
                                {
                                    lock (gate)
                                    {
                                        observer.OnNext(next);
                                    }
                                },
                                delegate (Exception error)
                                {
                                });
                        }).ToList();

                    // Disposing the combined subscription disposes every vendor subscription,
                    // which stops its timer and unloads its driver.
                    return Disposable.Create
                    (
                        delegate()
                        {
                            disposableList?.ForEach(delegate (IDisposable disposable)
                            {
                                disposable?.Dispose();
                            });
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Builds a cold stream for one vendor entry, so nothing is created or polled until it is
        /// subscribed.
        /// </summary>
        private IObservable<Models.Events.GenericRp1210InfoEvent> CreateObservableOnVendor(Dordera.ProdCom.Types.Model.Device.IGenericRp1210Info info)
        {
            return Observable.Create<Models.Events.GenericRp1210InfoEvent>
            (
                delegate(IObserver<Models.Events.GenericRp1210InfoEvent> observer)
                {
                    IRp1210Service rp1210Service = default(IRp1210Service);
                    IDisposable disposable = default(IDisposable);

                    // A working copy with Devices cleared, used as the template for every polled
                    // event of this subscription. The original info is still read for its device
                    // list on each tick.
                    var copyInfo = DeepClone(info);
                    copyInfo.Devices = default(IReadOnlyList<Dordera.ProdCom.Types.Model.Device.IGenericRp1210DeviceInfo>);

                    // Without auto-detection the entry is reported once as Added, with its
                    // original device list. No timer or driver is created, so the disposal below
                    // has nothing to release.
                    if(!info.AutoDetectCapable)
                    {
                        observer.OnNext(new Models.Events.GenericRp1210InfoEvent(info, Models.Events.EventType.Added));
                    }
                    else
                    {
                        // Loads the vendor driver from the entry's path; the Rp1210Service
                        // constructor throws if the file is missing or cannot be loaded.
                        rp1210Service = rp1210ServiceFactory.CreateRp1210Service(info.DriverPath);
                        
                        // Devices that answered at the last reported change; it starts empty, so
                        // the first poll with any answering device reports Added.
                        var currentList = new List<Dordera.ProdCom.Types.Model.Device.IGenericRp1210DeviceInfo>(0);
                        // Polls once a second, and each tick rebuilds the answering list from
                        // scratch.
                        disposable = Observable.Interval(TimeSpan.FromMilliseconds(1000)).Subscribe(
                            delegate(long _)
                            {
                                var activeList = new List<Dordera.ProdCom.Types.Model.Device.IGenericRp1210DeviceInfo>();
                                
                                foreach(var device in info.Devices)
                                {
                                    try
                                    {
                                        // The same size is passed for both the send and the
                                        // receive buffer limits.
                                        var bufferSize = 8388608;

                                        var request = new Models.Rp1210.ClientConnectRequest
                                        (
                                            (short)device.DeviceId,
                                            "CAN:Baud=Auto",
                                            bufferSize,
                                            bufferSize,
                                            (short)0
                                        );

                                        // A device counts only when connect returns a client ID. A
                                        // null response, an error or an exception skips the device
                                        // for this tick.
                                        var response = rp1210Service.ClientConnect(request);

                                        if (response == null || response.Error != null)
                                        {
                                            continue;
                                        }

                                        var disconnectRequest = new Models.Rp1210.ClientDisconnectRequest
                                        (
                                            response.ClientId
                                        );

                                        // The probe connection is closed straight away. The
                                        // disconnect result is not checked, so the device is
                                        // listed whatever disconnect returns.
                                        rp1210Service.ClientDisconnect(disconnectRequest);

                                        activeList.Add(device);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }

                                Models.Events.EventType? next = default(Models.Events.EventType?);

                                // Example: previous [], now [A] gives Added; previous [A], now []
                                // gives Removed; previous [A], now [B] has equal counts but an
                                // intersection of 0, so Updated; previous [A, B], now [B, A]
                                // matches and sends nothing. Intersect uses the devices' default
                                // equality.
                                if (!currentList.Any() && activeList.Any())
                                {
                                    next = Models.Events.EventType.Added;
                                }
                                else if(currentList.Any() && !activeList.Any())
                                {
                                    next = Models.Events.EventType.Removed;
                                }
                                else if(activeList.Count != currentList.Count || activeList.Count != activeList.Intersect(currentList).Count())
                                {
                                    next = Models.Events.EventType.Updated;
                                }

                                if(next != default(Models.Events.EventType?))
                                {
                                    // A fresh copy per event, so a later event never alters one
                                    // already delivered.
                                    var eventInfo = DeepClone(copyInfo);
                                    eventInfo.Devices = activeList;

                                    // The baseline only moves when an event is sent, which is
                                    // exactly when it differs from the new list.
                                    currentList = activeList;

                                    observer.OnNext
                                    (
                                        new Models.Events.GenericRp1210InfoEvent(eventInfo, next.Value)
                                    );
                                }
                            }
                        );
                    }

                    // Stops the timer before unloading the driver. In the non-auto-detect case
                    // both are null and nothing happens.
                    return Disposable.Create(delegate() 
                    {
                        disposable?.Dispose();
                        rp1210Service?.Dispose();
                    });
                }
            );
        }

        /// <summary>
        /// Deep copy made by serializing to JSON and reading it back as the concrete
        /// GenericRp1210Info, so only what the serializer writes survives the copy.
        /// </summary>
        private Dordera.ProdCom.Types.Model.Device.GenericRp1210Info DeepClone(Dordera.ProdCom.Types.Model.Device.IGenericRp1210Info info)
        {
            var json = jsonSerializer.Serialize(info);
            return jsonSerializer.Deserialize<Dordera.ProdCom.Types.Model.Device.GenericRp1210Info>(json);
        }
    }
}
