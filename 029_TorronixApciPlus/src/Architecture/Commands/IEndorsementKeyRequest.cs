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

            CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes requests reading and returns immediately
        /// </summary>
        /// <param name="cancellationToken">A cancelation token to abort execution</param>
        /// <returns>Endorsement key result</returns>
        Task<IEndorsementKeyResult> ExecuteAsync(CancellationToken cancellationToken = default);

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
