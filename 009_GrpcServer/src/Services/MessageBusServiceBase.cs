/*
 * Routes message-bus requests by type name to handlers registered by subclasses. Each
 * RegisterFunction or RegisterAction call wraps a typed delegate into a closure that deserialises
 * the JSON payload, invokes the delegate on the wrapped service and builds Proto.Message responses
 * carrying the caller's id and type. SendMessage looks the name up first in the streaming table,
 * then in the single-result table, and always hands back an observable. Subclasses register in
 * their constructors, after the base has stored the serializer and service.
 */
using ElvaRo.Core.Interfaces;
using GrpcServer.Interfaces;
using System.Reactive.Linq;
using System.Collections.Concurrent;
using Proto = Dordera.ProdCom.Proto;

namespace GrpcServer.Services;

internal abstract class MessageBusServiceBase<T> : IMessageBus
{
    private readonly ISerializer serializer;
    private readonly T service;
    /// <summary>
    /// Handlers whose result is an observable stream. Keys compare case-insensitively, so
    /// "getprocessstatus" finds "getProcessStatus".
    /// </summary>
    private readonly ConcurrentDictionary<string, Func<string, string, string, IObservable<Proto.Message>>> functions = new(StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// Handlers that yield exactly one message, covering plain results, body-less functions and
    /// actions.
    /// </summary>
    private readonly ConcurrentDictionary<string, Func<string, string, string, Proto.Message>> nonObservablefunctions = new(StringComparer.InvariantCultureIgnoreCase);

    protected MessageBusServiceBase(ISerializer serializer, T service)
    {
        ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));
        ArgumentNullException.ThrowIfNull(service, nameof(service));

        this.serializer = serializer;
        this.service = service;
    }

    /// <summary>
    /// Registering an existing name replaces the earlier handler in this table.
    /// </summary>
    protected void RegisterFunction<TMessage, TOutput>(string type, Func<TMessage, T, IObservable<TOutput>> func)
    {
        if (functions.ContainsKey(type))
        {
            _ = functions.TryRemove(type, out var _);
        }
        // The closure's id and type come from the SendMessage call. The response therefore echoes
        // the caller's spelling of the type, for example "GetStoredPackages" rather than the
        // registered "getStoredPackages".
        var responseMessager = (string id, string type, string payload) =>
        {
            // Deserialisation and the service call run as soon as SendMessage invokes the closure.
            // Only per-item serialisation is deferred until items are emitted.
            var requestMessage = serializer.DeserializeFromJson<TMessage>(payload);
            var responses = func.Invoke(requestMessage, service);
            return responses.Select(x => new Proto.Message
            {
                Id = id,
                Type = type,
                Payload = serializer.SerializeToJson(x, true),
            });
        };
        _ = functions.TryAdd(type, responseMessager);
    }

    protected void RegisterFunction<TMessage, TOutput>(string type, Func<TMessage, T, TOutput> func)
    {
        if (nonObservablefunctions.ContainsKey(type))
        {
            _ = nonObservablefunctions.TryRemove(type, out var _);
        }
        var responseMessager = (string id, string type, string payload) =>
        {
            var requestMessage = serializer.DeserializeFromJson<TMessage>(payload);
            var response = func.Invoke(requestMessage, service);
            // A null result produces a message with an empty payload rather than throwing.
            return this.CreateResponseMessage<TOutput>(id, type, response);
        };
        _ = nonObservablefunctions.TryAdd(type, responseMessager);
    }

    /// <summary>
    /// Handlers for calls without a request body: the payload argument is never read.
    /// </summary>
    protected void RegisterFunction<TOutput>(string type, Func<T, TOutput> func)
    {
        if (nonObservablefunctions.ContainsKey(type))
        {
            _ = nonObservablefunctions.TryRemove(type, out var _);
        }
        var responseMessager = (string id, string type, string payload) =>
        {
            var response = func.Invoke(service);
            return this.CreateResponseMessage<TOutput>(id, type, response);
        };
        _ = nonObservablefunctions.TryAdd(type, responseMessager);
    }

    protected void RegisterAction<TMessage>(string type, Action<TMessage, T> func)
    {
        if (nonObservablefunctions.ContainsKey(type))
        {
            _ = nonObservablefunctions.TryRemove(type, out var _);
        }
        var responseMessager = (string id, string type, string requestPayload) =>
        {
            var requestMessage = serializer.DeserializeFromJson<TMessage>(requestPayload);
            func.Invoke(requestMessage, service);
            // Actions reply with an id and type only; Payload is left unset.
            return new Proto.Message()
            {
                Id = id,
                Type = type,
            };
        };
        _ = nonObservablefunctions.TryAdd(type, responseMessager);
    }

    public IObservable<Proto.Message> SendMessage(string id, string type, string requestPayload)
    {
        // A name present in both tables resolves to the streaming handler.
        if (!functions.TryGetValue(type, out var func))
        {
            if (!nonObservablefunctions.TryGetValue(type, out var nonObservablefunc))
            {
                // Unknown names throw, with the requested name as the parameter name of the
                // exception.
                throw new ArgumentOutOfRangeException(type);
            }

            // The handler runs immediately, before subscription, and its one message is replayed
            // to every subscriber.
            return Observable.Return(nonObservablefunc.Invoke(id, type, requestPayload));
        }

        return func.Invoke(id, type, requestPayload);
    }

    private Proto.Message CreateResponseMessage<TOutput>(string id, string type, TOutput result)
    {
        var responsePayload = string.Empty;

        // Null results leave the payload as the empty string.
        if (result is not null)
        {
            responsePayload = serializer.SerializeToJson(result, true);
        }

        return new Proto.Message()
        {
            Id = id,
            Type = type,
            Payload = responsePayload,
        };
    }
}
