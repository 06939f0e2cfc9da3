using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Extensions;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

/// <summary>
/// ParameterRequestCommand.
/// </summary>
public class Tea2PlusParameterRequest : Tea2PlusParameterRequestBase, IFingerprintable, ICommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Tea2PlusParameterRequest"/> class.
    /// </summary>
    public Tea2PlusParameterRequest() : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Tea2PlusParameterRequest"/> class with a connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public Tea2PlusParameterRequest(IConnection? connection, bool abortOnError = true, bool abortOnAdapterError = false)
        : base(connection)
    {
        // The base command runs PrivateExecute as the body of the task it starts.
        this.executable.execute = this.PrivateExecute;
        this.executable.abortOnError = abortOnError;
        this.executable.abortOnAdapterError = abortOnAdapterError;
    }

    /// <summary>
    /// Gets or sets the ParameterContext for the Command.
    /// </summary>
    /// <value>
    /// The context.
    /// </value>
    public ParameterContext? ParameterContext
    {
        get
        {
            return this.executable.ParameterContext;
        }
        set
        {
            if (value != null)
            {
                // A clone is stored so that ValidateCommand can set NodeRef on it without altering
                // the caller's context.
                this.executable.ParameterContext = (ParameterContext)value.Clone();
            }
            else
            {
                this.executable.ParameterContext = null;
            }
        }
    }

    /// <summary>
    /// Validates the command.
    /// </summary>
    protected override void ValidateCommand()
    {
        base.ValidateCommand();

        // Only value, related value and binding requests need a node; other properties are allowed
        // without one.
        if (this.Properties.HasFlag(ParameterProperty.Value) || this.Properties.HasFlag(ParameterProperty.RelatedValues) || this.Properties.HasFlag(ParameterProperty.Binding))
        {
            if (this.executable.Node == null)
            {
                // The message names "value" when Value is requested and "binding" in every other
                // case, including RelatedValues only.
                throw log.Fatal(new InvalidOperationException($"Node is required for {(this.Properties.HasFlag(ParameterProperty.Value) ? "value" : "binding")} property."));
            }

            if (this.executable.ParameterContext != null)
            {
                if (this.executable.ParameterContext.ContextType == ParameterContext.ParameterContextType.Vehicle)
                {
                    throw log.Error(new InvalidOperationException("The ParameterContext is for Vehicle. Can't be used with this command."));
                }
                else if (this.executable.ParameterContext.NodeRef != null)
                {
                    // Compared with the node the caller passed in, not with the clone held in
                    // Node, because the context refers to the caller's own object.
                    if (this.executable.ParameterContext.NodeRef != this.executable.OriginalNode)
                    {
                        throw log.Error(new InvalidOperationException("The Node in the ParameterContext does not match the Node of the Command"));
                    }
                }
                else
                {
                    // A context without a node is tied to this command's node so that later
                    // validation of the same context compares against it.
                    this.executable.ParameterContext.NodeRef = this.executable.OriginalNode;
                }
            }

            if (this.executable.Node.NodeName == null)
            {
                throw log.Error(new InvalidOperationException("Node name in node must not be null."));
            }
            if (this.executable.Node.MswPartnumber == null)
            {
                throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
            }
            // Null and empty part numbers are rejected separately so that the message states which
            // case occurred.
            if (this.executable.Node.MswPartnumber == string.Empty)
            {
                throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
            }
            // Related values are read relative to a context, so a context is required for them
            // even though the other properties may omit it.
            if (this.Properties.HasFlag(ParameterProperty.RelatedValues) && this.executable.ParameterContext == null)
            {
                throw log.Error(new InvalidOperationException("The ParameterContext must not be null when retrieving related values."));
            }
        }
    }

    private Results.ParameterResults PrivateExecute(CancellationToken cancellationToken, IProgress<(ApciPlus.Architecture.Tasks.Progress progress, object? data)>? progress = null)
    {
        IDiagnosticServices? clientServices = null;
        // Diagnostic services are only obtained when values are read from the unit; definition or
        // binding requests pass null and need no live communication.
        if (this.Properties.HasFlag(ParameterProperty.Value) || this.Properties.HasFlag(ParameterProperty.RelatedValues))
        {
            clientServices = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(this.Connection); 
        }
 
        // Node may be null here for properties that ValidateCommand allows without a node; in that
        // case no vehicle is passed to the task.
        var task = new ParameterRequestTask(
            clientServices,
            ConnectionToAddress<TesterAddress>.Instance.Get(this.Connection),
            this.executable.Node?.ToVehicle(),
            this.executable.Filter,
            this.executable.ParameterDataSource,
            this.executable.SecuritySource,
            this.executable.TextDataSource,
            this.executable.DiagnosticObjectGroupSource,
            executable.ParameterCodeSource,
            this.executable.Properties,
            this.executable.PreferredAccess,
            this.executable.Priority,
            this.executable.abortOnError,
            this.executable.abortOnAdapterError,
            this.executable.ParameterContext,
            this.Fingerprint,
            this.optimizeAddressParameterReading,
            this.CommandControl)
        {
            TimeMonitor = executable.executor.Monitor
        };

        // The progress is used only when it is a ProgressAdapter of ParameterRequestProgress;
        // otherwise the driver gets null and no progress is reported.
        using (var driver = new TaskDriver<ParameterRequestProgress>(task, cancellationToken, progress as ProgressAdapter<ParameterRequestProgress>))
        {
            driver.Execute();
            return task.GetResult();
        }
    }

    /// <summary>
    /// Executes the command with progress reporting and cancellation support.
    /// </summary>
    /// <param name="progress">An <see cref="IProgress{T}"/> instance that receives progress updates.
    /// The progress callback is invoked with a <see cref="ParameterRequestProgress"/> object containing
    /// the current parameter index and percentage completion (-1 for indeterminate progress).
    /// Use the Monitor property to get the actual time it took to complete the command.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/> to monitor for cancellation requests.
    /// This allows calling code to cancel the parameter request operation gracefully.</param>
    /// <returns>A <see cref="Task"/> containing the parameter results upon successful completion.</returns>
    /// <exception cref="OperationCanceledException">Thrown when the operation is cancelled via the cancellation token.</exception>
    /// <exception cref="InvalidOperationException">Thrown when the adapter configuration is invalid or missing.</exception>
    /// <exception cref="CommunicationException">Thrown when communication with the diagnostic interface fails.</exception>
    /// <exception cref="DeprecationException">Thrown when attempting to use a deprecated version of the API.</exception>
    public override Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress>? progress, CancellationToken cancellationToken)
    {
        try
        {
            // Validation runs before logging, so invalid input throws synchronously and its inputs
            // are not written to the API log.
            this.ValidateCommand();
            this.LogInput("Tea2PlusParameterRequest.ExecuteAsync");
            return base.ExecuteAsync(progress, cancellationToken);
        }
        catch (Exception ex)
        {
            LogException("Tea2PlusParameterRequest.ExecuteAsync", ex);
            throw;
        }
    }

    /// <summary>
    /// Executes the command with progress reporting support only.
    /// In this variation the command can not be cancelled.
    /// </summary>
    /// <param name="progress">An <see cref="IProgress{T}"/> instance that receives progress updates.
    /// The progress callback is invoked with a <see cref="ParameterRequestProgress"/> object containing
    /// the current parameter index and percentage completion (-1 for indeterminate progress).
    /// Use the Monitor property to get the actual time it took to complete the command.</param>
    /// <returns>A <see cref="Task"/> containing the parameter results upon successful completion.</returns>
    /// <exception cref="InvalidOperationException">Thrown when the adapter configuration is invalid or missing.</exception>
    /// <exception cref="CommunicationException">Thrown when communication with the diagnostic interface fails.</exception>
    /// <exception cref="DeprecationException">Thrown when attempting to use a deprecated version of the API.</exception>
    public override Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress>? progress) 
    {
        return this.ExecuteAsync(progress, default);
    }

    /// <summary>
    /// Executes the command with cancellation support only.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/> to monitor for cancellation requests.
    /// This allows calling code to cancel the parameter request operation gracefully.</param>
    /// <returns>A <see cref="Task"/> containing the parameter results upon successful completion.</returns>
    /// <exception cref="OperationCanceledException">Thrown when the operation is cancelled via the cancellation token.</exception> 
    /// <exception cref="InvalidOperationException">Thrown when the adapter configuration is invalid or missing.</exception>
    /// <exception cref="CommunicationException">Thrown when communication with the diagnostic interface fails.</exception>
    /// <exception cref="DeprecationException">Thrown when attempting to use a deprecated version of the API.</exception>
    public override Task<IParameterResults> ExecuteAsync(CancellationToken cancellationToken)
    {
        return this.ExecuteAsync(null, cancellationToken);
    }

    /// <summary>
    /// Executes the command. 
    /// Neither progress, nor cancellation is supported in this variant.
    /// </summary>
    /// <returns>A <see cref="Task"/> containing the parameter results upon successful completion.</returns>
    /// <exception cref="InvalidOperationException">Thrown when the adapter configuration is invalid or missing.</exception>
    /// <exception cref="CommunicationException">Thrown when communication with the diagnostic interface fails.</exception>
    /// <exception cref="DeprecationException">Thrown when attempting to use a deprecated version of the API.</exception>
    public override Task<IParameterResults> ExecuteAsync() 
    {
        return this.ExecuteAsync(null, default);
    }

    private void LogInput(string callingMethod)
    {
        LogInputsToApiLog(callingMethod,
            "Node", ApiLogger.Format(new List<string>()
            {
                this.GetNodeString()
            }));
    }

    private string GetNodeString()
    {
        if (this.executable.Node == null)
        {
            return "none";
        }
        else
        {
            return this.executable.Node.ToLongString();
        }
    }
   
    IFingerprint? IFingerprintable.Fingerprint
    {
        get { return this.Fingerprint; }
        set
        {
            // The fingerprint type is validated before assignment, so a wrong type is rejected
            // instead of silently turning into null.
            VadidateFingerprintType(value);
            this.Fingerprint = value as Fingerprint;
        }
    }

    /// <summary>
    /// Set node to be a Tea2PlusNode.
    /// If node is null then Node will be null.
    /// </summary>
    /// <param name="tea2PlusNode">Node of type Tea2PlusNode</param>
    public void SetNode(INodeEx? tea2PlusNode)
    {
        if (tea2PlusNode == null)
        {
            // OriginalNode keeps the previous value when null is set.
            this.executable.Node = null;
            return;
        }
        // The caller's node is kept for comparison with a context's NodeRef, while a clone is used
        // for execution so later changes by the caller do not affect the command.
        executable.OriginalNode = tea2PlusNode;
        // The cast throws InvalidCastException if the clone is not a Tea2PlusNode.
        executable.Node = (Tea2PlusNode)tea2PlusNode.Clone();
    }

    /// <summary>
    /// Set node to be a Tea2PlusNode.
    /// If node is null then Node will be null.
    /// </summary>
    /// <param name="node">Node of type Tea2PlusNode</param>
    public void SetNode(INode? node)
    {
        if (node is null)
        {
            this.SetNode((INodeEx?)null);
            return;
        }

        // Only INodeEx nodes can be cloned and stored; any other INode is rejected.
        if (node is INodeEx t)
        {
            this.SetNode(t);
            return;
        }

        throw log.Error(new ArgumentException("Node is not Tea2PlusNode"));
    }

    /// <summary>
    /// Gets or sets a value indicating whether the command should abort on adapter indication generated errors.
    /// </summary>
    /// <remarks>
    /// The indication refers to an adapter error indication when communication between CLU and Adapter fails.
    /// For example, the program has multiple communication instances running over one adapter.
    /// The CLU will then have to be re-initialized, as the other communication instances will trigger a disconnect.
    /// This may cause instability in the communication, and it is recommended to abort the command when this happens.
    /// Default value is false.
    /// </remarks>
    /// <returns>
    /// True if the command should abort on adapter errors, otherwise false.
    /// </returns>
    public bool AbortOnAdapterError 
    { 
        get 
        { 
            return this.executable.abortOnAdapterError; 
        } 
        set 
        { 
            this.executable.abortOnAdapterError = value; 
        } 
    }

    private static BothLogs log = new(new DoubleLog(typeof(Tea2PlusParameterRequest)));
}
