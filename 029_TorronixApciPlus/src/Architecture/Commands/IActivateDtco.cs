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

            CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes requests reading and returs immediately
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to abort execution.</param>
        /// <returns>Activation results</returns>
        Task<IActivationResults> ExecuteAsync(CancellationToken cancellationToken = default);

    }
}
