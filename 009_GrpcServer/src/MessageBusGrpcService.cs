/*
 * Routes client messages to in-process IMessageBus services chosen by the request's ServiceId and
 * streams each reply back. At construction, every registered IMessageBus whose class carries a
 * non-blank MessageBusAttribute name is indexed into a case-insensitive dictionary. SendMessage
 * hands the request to ExecuteService, which looks up the bus and subscribes to the observable of
 * replies it returns. Each reply is written to the stream under a lock, and the call blocks until
 * completion, an error or a failed write. Every failure is logged and sent to the client as a
 * Message with the request's Id, ServiceId and Type and a mapped ProdComError.
 */
using AutoMapper;
using Dordera.ProdCom.Proto;
using GrpcServer.MessageBus;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.Core.Interfaces;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrpcServer.Interfaces;

namespace GrpcServer;

using MessageBusService = Dordera.ProdCom.Proto.MessageBusService;
using Action = System.Action;

/// <summary>
/// This class is used to start messages to modules that will be handled in the product handler.
/// For example it related to live requests, calls initiated via the remote or from service tool
/// </summary>
public class MessageBusGrpcService : MessageBusService.MessageBusServiceBase
{
    private readonly ILogService log;
    private readonly ISerializer serializer;
    private readonly IMapper mapper;
    /// <summary>
    /// Built once in the constructor and only read afterwards. Keys compare ignoring case, so a bus
    /// named "Live" is found by a ServiceId of "live".
    /// </summary>
    private readonly IReadOnlyDictionary<string, IMessageBus> messageBusCache;
    /// <summary>
    /// Serialises writes to the response stream, which takes one pending write at a time, across
    /// the observable callbacks.
    /// </summary>
    private readonly object grpcStreamLock = new();

    public MessageBusGrpcService(IServiceProvider serviceProvider, IMapper mapper, ILogService log)
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        ArgumentNullException.ThrowIfNull(log);
        ArgumentNullException.ThrowIfNull(mapper);

        this.log = log;
        this.mapper = mapper;
        // GetRequiredService throws if no ISerializer is registered, so construction fails without
        // one.
        this.serializer = serviceProvider.GetRequiredService<ISerializer>();
        this.messageBusCache = GetMessageBusList(serviceProvider);
    }

    /// <summary>
    /// Send a Live Message to a class which implements interface IMessageBus
    /// <see cref="GrpcServer.Interfaces.IMessageBus"/>
    /// </summary>
    /// <returns></returns>
    public override async Task SendMessage(Message request, IServerStreamWriter<Message> responseStream, ServerCallContext context)
    {
        await this.ExecuteService(request, responseStream);
    }

    /// <summary>
    /// This function returns a list of services found at startup
    /// that implement IMessageBus and carry a named MessageBusAttribute.
    /// This helps to route calls to the correct module.
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <returns></returns>
    private static IReadOnlyDictionary<string, IMessageBus> GetMessageBusList(IServiceProvider serviceProvider)
    {
        // Distinct drops only pairs equal in both name and instance. Two different buses with the
        // same name, even differing only in case, make ToDictionary throw and stop construction.
        return serviceProvider.GetServices<IMessageBus>()
            .Select(s => new { s, mba = s.GetType().GetCustomAttribute<MessageBusAttribute>(false) })
            .Where(s => !string.IsNullOrWhiteSpace(s.mba.Name))
            .Select(s => KeyValuePair.Create(s.mba.Name, s.s))
            .Distinct()
            .ToDictionary(StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// The optional callbacks run before each reply is written, before the error reply is written,
    /// and on completion. Their exceptions are swallowed so they cannot stop the stream.
    /// SendMessage passes none, so all three are null and skipped.
    /// </summary>
    private async Task ExecuteService(
        Message request,
        IServerStreamWriter<Message> responseStream,
        Action<Message>? nextAction = null,
        Action<Exception>? errorAction = null,
        Action? completeAction = null,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)

    {
        // Captures the request so every error reply carries its Id, ServiceId and Type, whichever
        // path fails.
        Func<Exception, Message> createErroredMessage = exception => this.CreateErroredMessage(request.Id, request.ServiceId, request.Type, exception);

        try
        {
            var completedEvent = new AutoResetEvent(false);
            // An unknown ServiceId throws KeyNotFoundException, which the outer catch turns into
            // one error reply without subscribing to anything.
            var messageBus = messageBusCache[request.ServiceId];

            this.log.Info(request.Payload);
            var disposable = messageBus.SendMessage(request.Id, request.Type, request.Payload).Subscribe(
                response =>
                {
                    try
                    {
                        try
                        {
                            nextAction?.Invoke(response);
                        }
                        catch
                        {
                        }

                        lock (this.grpcStreamLock)
                        {
                            // Replies from the bus are already Message objects and are written
                            // unchanged.
                            responseStream.WriteAsync(response).Wait();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.log.Error($"OnNext Exception {ex}", filePath, memberName, lineNumber);
                        var errorResponse = createErroredMessage(ex);

                        try
                        {
                            lock (this.grpcStreamLock)
                            {
                                responseStream.WriteAsync(errorResponse).Wait();
                            }
                        }
                        catch (Exception writeEx)
                        {
                            this.log.Error($"OnNext Error Write Exception {writeEx}", filePath, memberName, lineNumber);
                        }

                        // Any failure in handling a reply ends the call after an attempt to send
                        // the error reply, and a failed write of that reply is only logged.
                        completedEvent.Set();
                    }
                },
                error =>
                {
                    this.log.Error($"OnError Exception {error}", filePath, memberName, lineNumber);

                    var errorResponse = createErroredMessage(error);

                    try
                    {
                        errorAction?.Invoke(error);
                    }
                    catch
                    {
                    }

                    try
                    {
                        lock (this.grpcStreamLock)
                        {
                            responseStream.WriteAsync(errorResponse).Wait();
                        }
                    }
                    catch (Exception writeEx)
                    {
                        this.log.Error($"OnError Write Exception {writeEx}", filePath, memberName, lineNumber);
                    }

                    // After OnError the call ends whether or not the error reply could be written.
                    completedEvent.Set();
                },
                () =>
                {
                    try
                    {
                        completeAction?.Invoke();
                    }
                    catch
                    {
                    }

                    completedEvent.Set();
                });

            // Blocks the request thread; if the bus completes during Subscribe, the event is
            // already set and this returns at once.
            completedEvent.WaitOne();
            disposable.Dispose();
        }
        catch (Exception ex)
        {
            this.log.Error($"Caught Exception {ex}", filePath, memberName, lineNumber);
            var errorResponse = createErroredMessage(ex);

            lock (this.grpcStreamLock)
            {
                // Unlike the callback paths, a failed write here is not caught and leaves the
                // method as an exception.
                responseStream.WriteAsync(errorResponse).Wait();
            }
        }

        await Task.CompletedTask;
    }

    private Message CreateErroredMessage(string id, string serviceId, string type, Exception exception)
    {
        // Relies on a mapper configuration from Exception to ProdComError. The result fills the
        // reply's Error field, while the other fields copy the request's identifiers.
        var grpcError = this.mapper.Map<ProdComError>(exception);

        return new Message
        {
            Id = id,
            ServiceId = serviceId,
            Type = type,
            Error = grpcError,
        };
    }
}
