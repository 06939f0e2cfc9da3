using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Architecture.Commands.BroadcastControl;


namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Interface for broadcast control
    /// </summary>
    public interface IBroadcastControl : ICommand
    {
        /// <summary>
        /// Gets or sets the connection return data to the asynchronous console.
        /// </summary>
        IConnection Connection { get; set; }

        /// <summary>
        /// Gets the nodes the command should communicate with.
        /// </summary>
        IList<INode> Nodes { get; }

        /// <summary>
        /// Decides if broadcast sdghould be turned on or off
        /// </summary>
        bool EnableBroadcast { get; set; }

        /// <summary>
        /// Starts broadcast control and returns when it has finished.
        /// </summary>
        /// <returns>Broadcast control results</returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IBroadcastControlResults Execute();

        /// <summary>
        /// Starts request and returns while doing it
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Initializes requests reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when request is finished.
        /// </summary>
        /// <param name="progress">The object is called when the command reports progress</param>
        /// <param name="cancellationToken">A cancelation token to abort execution</param>
        /// <returns>Broadcast control results</returns>
        Task<IBroadcastControlResults> ExecuteAsync(IProgress<BroadcastControlProgressChangedEventArgs> progress,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes requests reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when request is finished.
        /// </summary>
        /// <param name="cancellationToken">A cancelation token to abort execution</param>
        /// <returns>Broadcast control results</returns>
        Task<IBroadcastControlResults> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when the command has finished retrieving data
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<BroadcastControlAsyncCompletedEventArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when the command reports progress
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<BroadcastControlProgressChangedEventArgs> ProgressChanged;
    }
}
