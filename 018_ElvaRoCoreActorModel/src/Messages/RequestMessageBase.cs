/*
 * Base for request messages whose observer receives a TResult restricted to IResult.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal class RequestMessageBase<TResult> : MessageBase, IRequestMessage<TResult> where TResult : IResult
    {
        public IObserver<TResult> Observer { get; }

        public RequestMessageBase(IObserver<TResult> observer)
        {
            // A null observer fails at construction, so any created request always has one to
            // report to.
            ArgumentNullException.ThrowIfNull(observer, nameof(observer));
            Observer = observer;
        }
    }
}
