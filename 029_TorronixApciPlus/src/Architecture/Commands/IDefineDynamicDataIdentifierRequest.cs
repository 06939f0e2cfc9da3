using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands.DefineDynamicDataIdentifier;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Commands.DefineDynamicDataIdentifierRequest;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Interface for define dynamic data identifier read and setup.
    /// </summary>
    public interface IDefineDynamicDataIdentifierRequest : ICommand
    {
        /// <summary>
        /// Sets the node the command should communicate with.
        /// </summary>
        /// <param name="node">Node</param>
        void SetNode(INode node);

        /// <summary>
        /// Initializes reading and returns immediately
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to abort execution.</param>
        /// <returns>Define dynamic data identifier result.</returns>
        Task<IDefineDynamicDataIdentifierResult> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets or sets the connection the command should use.
        /// </summary>
        IConnection Connection { get; set; }

        /// <summary>
        /// Data sources for define DDDID command.
        /// </summary>
        IList<IDataSource> DataSources { get; }

        /// <summary>
        /// Define dynamic data identifier that should be defined.
        /// </summary>
        ushort DDDID { get; set; }

        /// <summary>
        /// Ranged parameter to specify what part of byte representation of the parameter should be read or written.
        /// </summary>
        List<RangedParameter> RangedParameter { get; }
    }

}
