namespace ElvaRo.ApciPlusWrapper.Commands;

/// <summary>
/// A wrapper request: sent through MediatR, its handler answers with a stream of responses.
/// </summary>
public interface IRequest<out TResponse> : MediatR.IRequest<IObservable<TResponse>>
{
}
