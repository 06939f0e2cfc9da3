using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// A message that reports the progress of a job, with the error that ended it, if any.
/// </summary>
internal interface IProgressMessage : IMessage
{
    IProgress Progress { get; }

    ExceptionBase Error { get; }
}

/// <summary>
/// A progress message that also carries a partial result.
/// </summary>
internal interface IProgressMessage<out T> : IProgressMessage
{
    T Value { get; }
}
