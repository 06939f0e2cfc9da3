/*
 * Wraps a gRPC stream reader as an IObservable that pushes each received message to a single
 * observer. Subscribing starts the read loop at once, and the subscription links the caller's
 * token into its own cancellation source, so either the caller or Dispose can stop it. The loop
 * ends with OnCompleted on end of stream or cancellation, and with OnError on any other failure.
 */
using Grpc.Core;
using System.Threading;

namespace Grpc.Core;
using System.Threading;

public static class AsyncStreamReaderObservableExtensions
{
    public static IObservable<T> AsObservable<T>(this IAsyncStreamReader<T> reader, CancellationToken token = default)
    {
        return new GrpcStreamObservable<T>(reader, token);
    }
}

public class GrpcStreamObservable<T> : IObservable<T>
{
    private readonly IAsyncStreamReader<T> reader;
    private readonly CancellationToken token;
    private int used;

    public GrpcStreamObservable(IAsyncStreamReader<T> reader, CancellationToken token = default)
    {
        this.reader = reader;
        this.token = token;
        this.used = 0;
    }

    public IDisposable Subscribe(System.IObserver<T> observer)
    {
        // The atomic swap makes any second subscription throw, even when calls race, because every
        // subscriber would share one reader.
        if (Interlocked.Exchange(ref used, 1) != 0)
            throw new InvalidOperationException("Subscribe can only be called once.");

        return new GrpcStreamSubscription<T>(this.reader, observer, this.token);
    }
}

public class GrpcStreamSubscription<T> : IDisposable
{
    private readonly CancellationTokenSource tokenSource;
    private readonly CancellationTokenRegistration registration;
    private bool isCompleted;
    private readonly Task task;
    
    public GrpcStreamSubscription(IAsyncStreamReader<T> reader, IObserver<T> observer, CancellationToken token)
    {
        tokenSource = new();
        // Forwarding the outer token into a private source lets Dispose cancel the loop without
        // touching the caller's token.
        registration = token.Register(tokenSource.Cancel);
        this.task = Run(reader, observer, tokenSource.Token);
    }

    private async Task Run(IAsyncStreamReader<T> reader, IObserver<T> observer, CancellationToken token)
    {
        while(!token.IsCancellationRequested)
        {
            try
            {
                bool hasNext = await reader.MoveNext(token);
                if (!hasNext) break;
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Cancelled)
            {
                // A Cancelled status counts as a normal end, so the observer gets OnCompleted
                // rather than OnError.
                break;
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception e)
            {
                observer.OnError(e);
                isCompleted = true;
                return;
            }

            observer.OnNext(reader.Current);
        }

        isCompleted = true;
        observer.OnCompleted();
    }

    public void Dispose()
    {
        registration.Dispose();

        // Cancelling is skipped once the loop has finished or the token has already fired.
        if (!isCompleted && !tokenSource.IsCancellationRequested)
        {
            tokenSource.Cancel();
        }

        tokenSource.Dispose();
        // Task.Dispose throws on a task that has not finished, so only a completed task is
        // disposed.
        if (task.IsCompleted)
            task.Dispose();
    }
}
