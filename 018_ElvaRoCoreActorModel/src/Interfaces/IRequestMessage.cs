using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Request message that reports results and errors to an observer.
/// </summary>
internal interface IRequestMessage<in TResult> : IRequestMessage, IMessage where TResult : IResult
{
    IObserver<TResult> Observer { get; }
    
    /// <summary>
    /// Default implementation that sends errors to the observer; the observer must be set before
    /// this is called.
    /// </summary>
    void IRequestMessage.SendError(Exception exception)
    {
        Observer.OnError(exception);
    }
}

/// <summary>
/// A request that can be refused with an error while the actor is busy.
/// </summary>
internal interface IRequestMessage
{
    void SendError(Exception exception);
}
