/*
 * Lets a typed observer subscribe to an untyped stream, passing completion and errors through
 * unchanged.
 */
namespace ElvaRo.Core.ActorModel.Services;
internal sealed class ObserverAdapter<T>(IObserver<T> observer) : IObserver<object>
{
    private readonly IObserver<T> innerObserver = observer ?? throw new ArgumentNullException(nameof(observer));

    public void OnCompleted() => innerObserver.OnCompleted();

    public void OnError(Exception error) => innerObserver.OnError(error);

    public void OnNext(object value)
    {
        // Null values and values of any other type are dropped silently.
        if (value is T typedValue)
        {
            innerObserver.OnNext(typedValue);
        }
    }
}
