using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Architecture.Commands.AcivateDtco;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Interface for activating a DTCO in a node
    /// </summary>
    public interface IActivateDtco : ICommand
    {
        /// <summary>
        /// Gets or sets key PinCode.
        /// </summary>
        byte[] PinCode { get; set; }

        /// <summary>
        /// Gets or sets the connection return data to the asynchronous console.
        /// </summary>
        IConnection Connection { get; set; }

        /// <summary>
        /// Sets the node the command should communicate with.
        /// </summary>
        /// <param name="node">Node</param>
        void SetNode(INode node);

        /// <summary>
        /// Retrieves data and waits for the result
        /// </summary>
        /// <returns>Activation result</returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IActivationResults Execute();

        /// <summary>
        /// Starts the activation and returns while doing it
        /// </summary>
        /// <param name="userState">The object is returned in the asynchronous callback.</param>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Initializes requests reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when request is finished.
        /// </summary>
        /// <param name="progress">The object is called when the command reports progress.</param>
        /// <param name="cancellationToken">A cancellation token to abort execution.</param>
        /// <returns>Activation results</returns>
        Task<IActivationResults> ExecuteAsync(IProgress<ActivateDtcoProgressChangedArgs> progress,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes requests reading and returs immediately
        /// 
        /// Use the event ProgressChanged to read the result when request is finished.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to abort execution.</param>
        /// <returns>Activation results</returns>
        Task<IActivationResults> ExecuteAsync(CancellationToken cancellationToken = default);


        /// <summary>
        /// Occurs when the command has finished retrieving data
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ActivateDtcoAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when the command reports progress
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ActivateDtcoProgressChangedArgs> ProgressChanged;
    }
}
