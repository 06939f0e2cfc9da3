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
        /// Starts reading and returns while doing it
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Starts read and waits for the result
        /// </summary>
        /// <returns>Define dynamic data identifier result</returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IDefineDynamicDataIdentifierResult Execute();

        /// <summary>
        /// Initializes reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when reading is finished.
        /// </summary>
        /// <param name="progress">The object is called when the command reports progress.</param>
        /// <param name="cancellationToken">A cancellation token to abort execution.</param>
        /// <returns>Define dynamic data identifier result.</returns>
        Task<IDefineDynamicDataIdentifierResult> ExecuteAsync(IProgress<DefineDynamicDataIdentifierProgressChangedEventArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes reading and returns immediately
        /// 
        /// Use the event ProgressChanged to read the result when reading is finished.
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
        /// <para>Occurs when the command has finished retrieving data</para>
        /// <para>Use ExecuteAsync() insted</para>
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<DefineDynimicDataIdentifierCompletedEventArgs> AsyncOpCompleted;

        /// <summary>
        /// <para>Occurs when the command reports progress</para>
        /// <para>Use ExecuteAsync() insted</para>
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<DefineDynamicDataIdentifierProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Ranged parameter to specify what part of byte representation of the parameter should be read or written.
        /// </summary>
        List<RangedParameter> RangedParameter { get; }
    }

}
