using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands.EndorsementKeyRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Interface for reading endorsement keys from child node
    /// </summary>
    public interface IEndorsementKeyRequest : ICommand
    {
        /// <summary>
        /// Starts reading the endorsement key and returns when it has been retrieved.
        /// </summary>
        /// <returns>Endorsement key result</returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IEndorsementKeyResult Execute();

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
        /// <returns>Endorsement key result</returns>
        Task<IEndorsementKeyResult> ExecuteAsync(IProgress<EndorsementKeyRequestProgressChangedArgs> progress,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes requests reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when request is finished.
        /// </summary>
        /// <param name="cancellationToken">A cancelation token to abort execution</param>
        /// <returns>Endorsement key result</returns>
        Task<IEndorsementKeyResult> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when the command has finished retrieving data
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<EndorsementKeyRequestAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when the command reports progress
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<EndorsementKeyRequestProgressChangedArgs> ProgressChanged;

        /// <summary>
        /// Gets or sets the connection return data to the asynchronous console.
        /// </summary>
        IConnection Connection { get; set; }

        /// <summary>
        /// Sets the node the command should communicate with.
        /// </summary>
        /// <param name="node">Node</param>
        void SetNode(INode node);
    }
}
