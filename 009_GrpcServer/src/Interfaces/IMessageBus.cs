/*
 * Sends a typed string payload by id and returns an observable of replies.
 */
using System;
using Dordera.ProdCom.Proto;

namespace GrpcServer.Interfaces
{
    interface IMessageBus
    {
        IObservable<Message> SendMessage(string id, string type, string requestPayload);
    }
}
