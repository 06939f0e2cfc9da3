/*
 * Base for executor messages that carry an observer for TResult, which is stored without a null
 * check.
 */
namespace ElvaRo.Core.ActorModel.Messages.ProdCom
{
    internal abstract class ExecutorMessageBase<TResult> : MessageBase
    {
        protected ExecutorMessageBase(IObserver<TResult> observer)
        {
            Observer = observer;
        }


        public IObserver<TResult> Observer { get; }
    }
}
