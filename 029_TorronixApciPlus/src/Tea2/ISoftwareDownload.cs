using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Utilities;
using System;

namespace Torronix.ApciPlus.Tea2;
    /// <summary>
    /// Download command that also carries a fingerprint; GetProgress lets a caller poll progress in
    /// addition to the event and progress-receiver paths.
    /// </summary>
    public interface ISoftwareDownload : IMonitorable, IFingerprintable, ICommand
    {
    /// <summary>
    /// Downloads this instance.
    /// </summary>
    /// <returns></returns>
    [Obsolete("Use ExecuteAsync() instead")]
    ISoftwareDownloadResults Execute();

    /// <summary>
    /// Executes the download asynchronously.
    /// </summary>
    /// <param name="userState">The user state.</param>
    [Obsolete("Use ExecuteAsync() instead")]
    void ExecuteAsync(object userState);

    /// <summary>
    /// Executes the download asynchronously.
    /// </summary>
    /// <param name="progress">The progress receiver.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgressChangedArgs> progress, CancellationToken cancellationToken = default);

    /// <summary>
    /// Same download without a progress receiver; passing no token leaves the download impossible
    /// to cancel.
    /// </summary>
    Task<ISoftwareDownloadResults> ExecuteAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Occurs when an programming operation has reported current progress.
    /// </summary>
    [Obsolete("Use ExecuteAsync() instead")]
    event EventHandler<SoftwareDownloadProgressChangedArgs> ProgressChanged;

        /// <summary>
        /// Occurs when an programming operation has completed.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<SoftwareDownloadAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Gets or sets the software package.
        /// </summary>
        /// <value>The software package.</value>
        SoftwarePackage SoftwarePackage { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        IConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the bus speed.
        /// </summary>
        /// <value>The bus speed.</value>
        ProgrammingBusSpeed ProgrammingBusSpeed { get; set; }

        /// <summary>
        /// Gets the programming progress.
        /// </summary>
        /// <returns></returns>
        SoftwareDownloadProgress GetProgress();
    }
