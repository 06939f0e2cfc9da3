/*
 * Collects the items an observable emits into a list, finishing on completion, on an error, or
 * after a timeout. ToList blocks the calling thread until ToListAsync finishes.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace System;

public static class ObservableExtensions
{
   public static List<T> ToList<T>(this IObservable<T> self, TimeSpan? timeout = null, Action<Exception> onError = null)
   {
      if (self is null)
      {
         return default;
      }

      return self.ToListAsync(timeout, onError).GetAwaiter().GetResult();
   }

   public static async Task<List<T>> ToListAsync<T>(this IObservable<T> self, TimeSpan? timeout = null, Action<Exception> onError = null, CancellationToken cancellationToken = default)
   {
      if (self is null)
      {
         return default;
      }

      List<T> result = [];
      TaskCompletionSource<List<T>> completionSource = new();

      using IDisposable subscription = self
        .Subscribe(
          next => result.Add(next),
          error =>
          {
             // Without onError the task faults with SharedKernelException wrapping the error. With
             // onError, the handler runs and the items gathered so far are returned.
             if (onError is null)
             {
                completionSource.TrySetException(new SharedKernelException(message: $"Error listing Observable", error));
             }
             else
             {
                onError(error);
                _ = completionSource.TrySetResult(result);
             }
          },
          () => completionSource.TrySetResult(result)
        );

      using CancellationTokenSource timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      // The timeout defaults to two minutes and is linked to cancellationToken, so caller
      // cancellation also faults the task with the timeout message.
      timeoutSource.CancelAfter(timeout ?? TimeSpan.FromMinutes(2));

      using CancellationTokenRegistration registration = timeoutSource.Token.Register(
        () => completionSource.TrySetException(new SharedKernelException(message: $"Timeout when listing Observable. '{timeout}'", null)));

      // The TrySet calls let whichever of completion, error or timeout comes first decide the
      // outcome. The subscription, timer and registration are disposed when this method returns.
      return await completionSource.Task.ConfigureAwait(false);
   }
}
