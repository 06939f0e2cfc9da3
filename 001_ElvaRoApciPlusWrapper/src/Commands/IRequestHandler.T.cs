/*
 * Turns an asynchronous operation that returns a task into a cold observable of responses, so
 * nothing runs until someone subscribes and each subscription runs the operation again. On
 * subscribe, the operation starts on the thread pool with a token linked to the caller's token. A
 * continuation maps the result through MapperService, runs the optional onCompleted callback once,
 * emits the mapped response and then AdditionalResponses, and completes. A fault becomes an
 * ApciPlusWrapperException sent through OnError; cancellation only completes. The progress
 * overload also emits a mapped response for each progress report, sharing a lock and a finished
 * flag with the continuation. Disposing the subscription cancels the linked token.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Logging;

namespace ElvaRo.ApciPlusWrapper.Commands;

/// <summary>
/// The constraints tie each handler to a request type whose declared response type is TResponse.
/// </summary>
internal abstract class RequestHandlerBase<TRequest, TResponse> : IRequestHandler<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
    where TResponse : IResponse
{
    /// <summary>
    /// Set only by the constructor, so it is never null afterwards. It does every conversion:
    /// request, progress report, result and exception.
    /// </summary>
    protected IMapperService MapperService { get; private set; }
    /// <summary>
    /// Starts empty. After each successful run, its items are emitted in list order after the main
    /// response and before OnCompleted. The list belongs to the handler instance, so every
    /// subscription of that instance emits the same items.
    /// </summary>
    protected List<TResponse> AdditionalResponses { get; private set; } = new();

    protected RequestHandlerBase(IMapperService mapperService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        MapperService = mapperService;
    }

    /// <summary>
    /// Progress-aware variant: each report from executeAsync becomes a response emitted through
    /// OnNext. onProgress sees the raw report and its mapped response before the observer does.
    /// onCompleted sees the raw result and its mapped response.
    /// </summary>
    protected IObservable<TResponse> FromApciPlusAsync<TProgress, TResult>(
        Func<IProgress<TProgress>, CancellationToken, Task<TResult>> executeAsync,
        CancellationToken cancellationToken,
        Action<TProgress, TResponse>? onProgress = null,
        Action<TResult, TResponse>? onCompleted = null)
    {
        return Observable.Create<TResponse>(observer =>
        {
            // Stays 0 until the continuation starts its terminal path. After that, progress
            // reports are dropped, so no OnNext follows OnError or OnCompleted.
            ulong isFinished = 0u;
            // Makes onCompleted run at most once per subscription. Each branch sets it before the
            // call, so a callback that throws still counts as run.
            var isOnCompletedRun = false;
            // Lets only one progress report or the terminal continuation call the observer at a
            // time, so those calls never overlap.
            Lock gate = new();
            // Cancels when the caller's token fires or when the subscription is disposed. Disposal
            // does not cancel the caller's token.
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Progress<T> captures the current SynchronizationContext when it is created, here at
            // subscribe time. It posts reports there, or to the thread pool if there is none.
            Progress<TProgress> progress = new(args =>
            {
                using var _ = gate.EnterScope();
                // A report that arrives after the continuation has taken over is ignored.
                if (Interlocked.Read(ref isFinished) > 0) return;
                try
                {
                    var map = MapperService.Map<TResponse>(args!);
                    try
                    {
                        // Exceptions from the callback are swallowed, so a failing onProgress
                        // still lets the report reach the observer.
                        onProgress?.Invoke(args, map);
                    }
                    catch
                    {
                        // do not allow exception to escape
                    }

                    observer.OnNext(map);
                }
                catch (Exception ex)
                {
                    // A failed mapping, or an OnNext that throws, is sent on as an error response
                    // through OnNext rather than OnError, so the stream stays open.
                    ModuleLog.Instance.Flush();
                    // pass error over to the observer
                    var error = MapperService.Map<ApciPlusWrapperException>(ex);
                    TResponse response = MapperService.Map<TResponse>(error);
                    observer.OnNext(response);
                }
            });

            // Task.Run gets CancellationToken.None, so executeAsync always starts and handles the
            // linked token itself. Unwrap makes the continuation wait for the inner task, not just
            // its launch.
            Task.Run<Task<TResult>>(() => executeAsync(progress, linkedCts.Token), CancellationToken.None).Unwrap()
                .ContinueWith(task =>
                    {
                        using var _ = gate.EnterScope();
                        // The check and the increment run under the gate, so only the first run of
                        // this body goes on.
                        if (Interlocked.Read(ref isFinished) > 0) return;
                        Interlocked.Increment(ref isFinished);

                        if (task.IsFaulted)
                        {
                            // Unwraps the AggregateException so the mapper sees the original
                            // exception type. If there is no inner exception, the aggregate itself
                            // is mapped.
                            var ex = task.Exception?.InnerException ?? task.Exception;
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    // On failure, onCompleted gets default values for both the
                                    // result and the response, so callbacks must accept null or
                                    // default.
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            ModuleLog.Instance.Flush();
                            var error = MapperService.Map<ApciPlusWrapperException>(ex);
                            observer.OnError(error!);
                            return;
                        }

                        // A cancelled run, for example after disposal, ends with OnCompleted and
                        // no response at all.
                        if (task.IsCanceled)
                        {
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            observer.OnCompleted();
                            return;
                        }

                        try
                        {
                            // Reading Result here does not throw, because the faulted and
                            // cancelled cases have already returned.
                            var result = task.Result;
                            // If mapping throws, control goes to the catch below. That catch runs
                            // onCompleted with defaults and ends the stream with OnError.
                            TResponse response = MapperService.Map<TResponse>(result!);

                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(result!, response);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }

                            // Order: the main response, then each additional response, then
                            // completion. With two additional items, the subscriber sees three
                            // OnNext calls and then OnCompleted.
                            observer.OnNext(response);
                            foreach (var additionalResponse in AdditionalResponses)
                            {
                                observer.OnNext(additionalResponse);
                            }
                            observer.OnCompleted();
                        }
                        catch (Exception ex)
                        {
                            // This catch also handles an observer OnNext that throws. In that case
                            // onCompleted has already run and is not called again, and OnError may
                            // follow some emitted responses.
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            ModuleLog.Instance.Flush();
                            var error = MapperService.Map<ApciPlusWrapperException>(ex);
                            observer.OnError(error);
                        }
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.None,
                    TaskScheduler.Default)
                .ConfigureAwait(false);

            // Disposal cancels the operation through the linked token and then releases the token
            // source.
            return Disposable.Create(() =>
            {
                linkedCts.Cancel();
                linkedCts.Dispose();
            });
        });
    }

    /// <summary>
    /// Variant without progress: nothing can call the observer before the continuation, so no lock
    /// is used. The terminal handling matches the progress overload.
    /// </summary>
    protected IObservable<TResponse> FromApciPlusAsync<TResult>(
        Func<CancellationToken, Task<TResult>> executeAsync,
        CancellationToken cancellationToken,
        Action<TResult, TResponse>? onCompleted = null)
    {
        return Observable.Create<TResponse>(observer =>
        {
            ulong isFinished = 0u;
            var isOnCompletedRun = false;
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Task.Run<Task<TResult>>(() => executeAsync(linkedCts.Token), CancellationToken.None).Unwrap()
                .ContinueWith((task) =>
                    {
                        // The flag check and increment follow the progress overload, but without a
                        // lock.
                        if (Interlocked.Read(ref isFinished) > 0) return;
                        Interlocked.Increment(ref isFinished);

                        if (task.IsFaulted)
                        {
                            var ex = task.Exception?.InnerException ?? task.Exception;
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            ModuleLog.Instance.Flush();
                            var error = MapperService.Map<ApciPlusWrapperException>(ex);
                            observer.OnError(error!);
                            return;
                        }

                        if (task.IsCanceled)
                        {
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            observer.OnCompleted();
                            return;
                        }

                        try
                        {
                            var result = task.Result;
                            TResponse response = MapperService.Map<TResponse>(result!);

                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(result!, response);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }

                            observer.OnNext(response);
                            foreach (var additionalResponse in AdditionalResponses)
                            {
                                observer.OnNext(additionalResponse);
                            }
                            observer.OnCompleted();
                        }
                        catch (Exception ex)
                        {
                            if (isOnCompletedRun is false)
                            {
                                try
                                {
                                    isOnCompletedRun = true;
                                    onCompleted?.Invoke(default(TResult?)!, default(TResponse?)!);
                                }
                                catch
                                {
                                    // do not allow exception to escape
                                }
                            }
                            ModuleLog.Instance.Flush();
                            var error = MapperService.Map<ApciPlusWrapperException>(ex);
                            observer.OnError(error);
                        }
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.None,
                    TaskScheduler.Default);

            return Disposable.Create(() =>
            {
                linkedCts.Cancel();
                linkedCts.Dispose();
            });
        });
    }

    /// <summary>
    /// Derived handlers return an already completed task. The real work starts only when the
    /// returned observable is subscribed.
    /// </summary>
    public abstract Task<IObservable<TResponse>> Handle(TRequest request, CancellationToken cancellationToken);
}
