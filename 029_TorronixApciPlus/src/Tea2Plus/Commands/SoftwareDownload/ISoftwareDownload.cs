namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    using Torronix.ApciPlus.Architecture.Commands;
    using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
    using Torronix.ApciPlus.Architecture.Results;

    /// <summary>
    /// Defines the interface for programming software command 
    /// </summary>
    public interface ISoftwareDownload : ICommand, IDisposable, IFingerprintable
    {
        /// <summary>
        /// Programs this instance.
        /// </summary>
        /// <returns></returns>
        ISoftwareDownloadResults Execute();

        /// <summary>
        /// Executes the programming asynchronously.
        /// </summary>
        /// <param name="userState">The user state.</param>
        void ExecuteAsync(object userState);

        /// <summary>
        /// Executes the programming asynchronously.
        /// </summary>
        /// <param name="progress">The progress receiver.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same download without a progress receiver; with the default token it cannot be cancelled
        /// once running.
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
        event EventHandler<SoftwareDownloadAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Gets or sets the download specification to use.
        /// </summary>
        /// <value>The specification.</value>
        IDownloadSpecification Specification { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        Communication.IConnection Connection { get; set; }

        /// <summary>
        /// Sets the sequence control parameters..
        /// </summary>
        /// <value>The sequence control.</value>
        ISequenceControl SequenceControl { get; set; }

        /// <summary>
        /// Sets the bootloader sequence control parameters..
        /// </summary>
        /// <value>The bootloader sequence control.</value>
        ISequenceControl BootloaderSequenceControl { get; set; }

        /// <summary>
        /// Determines does the process of programming software has to be stopped on node error
        /// </summary>
        bool AbortOnNodeError { get; set; }

        /// <summary>
        /// Determines does finger print values should be writed into device at 27 service seed response
        /// </summary>
        bool WriteFingerPrintAt00SeedResp { get; set; }

        /// <summary>
        /// Key for primary bootloader approval
        /// </summary>
        GetKeyForPrimaryBootloaderApproval GetKeyForPrimaryBootloaderApproval { get; set; }

        /// <summary>
        /// Defines does download operation should erase a device memory (and nothing more) or do full sequence
        /// </summary>
        bool EraseMemoryOnly { get; set; }

        /// <summary>
        /// Gets the programming progress.
        /// </summary>
        /// <returns></returns>
        SoftwareDownloadProgress GetProgress();
    }
}
