/*
 * Abstract base for progress messages. It keeps the result of cloning the caller's progress and,
 * optionally, an error. The generic variant adds a typed result value, so a single message carries
 * either a value or an error and never both.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal abstract class ProgressMessageBase : MessageBase, IProgressMessage
    {
        protected ProgressMessageBase(IProgress progress)
        {
            // Progress is dereferenced here, so a null argument throws NullReferenceException. The
            // message stores whatever Clone returns, not the instance it was given.
            Progress = progress.Clone();
        }

        protected ProgressMessageBase(IProgress progress, ExceptionBase error)
            : this(progress)
        {
            Error = error;
        }

        public IProgress Progress { get; }

        public ExceptionBase Error { get; }
    }

    internal abstract class ProgressMessageBase<T> : ProgressMessageBase, IProgressMessage<T>
    {
        protected ProgressMessageBase(IProgress progress)
            : base(progress)
        {
        }

        /// <summary>
        /// Chains to the progress-only constructor, so Error stays null when a value is given. The
        /// error constructor likewise leaves Value at default(T).
        /// </summary>
        protected ProgressMessageBase(IProgress progress, T value)
            : base(progress)
        {
            Value = value;
        }

        protected ProgressMessageBase(IProgress progress, ExceptionBase error)
            : base(progress, error)
        {
        }

        public T Value { get; }
    }
}
