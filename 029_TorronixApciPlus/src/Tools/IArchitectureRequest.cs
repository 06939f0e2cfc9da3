namespace Torronix.ApciPlus.Tools;

using Torronix.ApciPlus.Architecture.Commands;

    /// <summary>
    /// Command that reads the architecture, offering the same synchronous, event-based and
    /// task-based execution forms as the vehicle commands.
    /// </summary>
    public interface IArchitectureRequest: ICommand
    {
        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        ArchitectureResults Execute();

        /// <summary>
        /// Starts the read without blocking; the result arrives through AsyncOpCompleted, and
        /// userState lets the caller match a completion to its call.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Task-based read; progress goes to the given receiver, though ProgressChanged is declared
        /// here without the obsolete mark the other events carry.
        /// </summary>
        Task<ArchitectureResults> ExecuteAsync(IProgress<ArchitectureRequestProgressChangeArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same read without a progress receiver; with the default token it cannot be cancelled.
        /// </summary>
        Task<ArchitectureResults> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when an Architecture request operation completes.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ArchitectureRequestAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when an Architecture request operation reports current progress.
        /// </summary>
        event EventHandler<ArchitectureRequestProgressChangeArgs> ProgressChanged;
    }
