/*
 * Holds the configuration of a parameter request (data sources, fingerprint, filter, properties,
 * connection, context) in the nested Executable, whose fields the outer class's properties read
 * and write. The outer Init wraps it in an Executor, and ExecuteAsync runs the assigned execute
 * delegate on a thread-pool task. After the delegate returns, ExecuteAsync logs completion under a
 * name chosen from the runtime type of the owning request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Task = System.Threading.Tasks.Task;


namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public partial class Tea2PlusParameterRequestBase
    {
        internal class Executable : IExecutable<IParameterResults, IList<Tea2PlusParameter>>
        {
            public Executable(object request)
            {
                this.request = request;
                // Only the default is set here; the outer PreferredAccessType setter restricts
                // values to AddressParameter or DIDParameter, but this property accepts any value.
                PreferredAccess = ParameterAccessType.AddressParameter;
            }

            internal IList<IDataSource> DataSources = new List<IDataSource>();

            /// <summary>
            /// The first matching entry in DataSources wins, so with [text source, param A, param
            /// B] this returns A; with no match it returns null, which the outer ValidateCommand
            /// rejects.
            /// </summary>
            internal IParameterDataSource ParameterDataSource { get { return DataSources.FirstOrDefault(d => d is IParameterDataSource) as IParameterDataSource; } }
            internal ISecuritySource SecuritySource { get { return DataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource; } }
            public Task<IParameterResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing the token to Task.Run means a token cancelled before the task starts
                // yields a cancelled task without calling execute or logging completion.
                return Task.Run(() => {
                    // The as cast yields null for any progress object that is not a
                    // ProgressAdapter<ParameterRequestProgress>, so execute then runs without
                    // progress reporting.
                    var results = execute(cancellationToken, progress as ProgressAdapter<ParameterRequestProgress>);
                    LogCompletion(cancellationToken.IsCancellationRequested, results);
                    return results;
                }, cancellationToken);
            }

            /// <summary>
            /// The empty catch keeps logging failures, including a failed cast of results to
            /// ParameterResults, from faulting the returned task.
            /// </summary>
            void LogCompletion(bool isCancelled, IParameterResults results)
            {
                try
                {
                    var name = "Tea2PlusParameterRequestBase.Completion";
                    // Subtype checks pick the log prefix; any other request type keeps the base
                    // name.
                    if (request is Tea2PlusParameterRequest)
                        name = "Tea2PlusParameterRequest.Completion";
                    else if (request is Tea2PlusVehicleParameterRequest)
                        name = "Tea2PlusVehicleParameterRequest.Completion";

                    // Cancellation is checked first, so results returned after the token was
                    // cancelled are logged only as Cancelled.
                    if (isCancelled)
                        LogApi(name + ": Cancelled");
                    else if (results != null)
                        LogOutput(name, (ParameterResults)results);
                }
                catch { }
            }

            /// <summary> Invokes the request (on an async. separate thread). </summary>
            internal Func<CancellationToken, ProgressAdapter<ParameterRequestProgress>, IParameterResults> execute;
            internal Executor<IParameterResults, IList<Tea2PlusParameter>> executor;
            public Executor<IParameterResults, IList<Tea2PlusParameter>> Executor {
                set { executor = value; }
            }

            public int Priority { get; set; }
            public ICommandControl CommandControl { get; set; }

            /// <summary> See comment on <see cref="Tea2PlusParameterRequestBase.PreferredAccessType"/>. </summary>
            public ParameterAccessType PreferredAccess { get; set; }

            public ITextDataSource TextDataSource { get { return DataSources.FirstOrDefault(d => d is ITextDataSource) as ITextDataSource; } }
            public IDiagnosticObjectGroupDataSource DiagnosticObjectGroupSource { get { return DataSources.FirstOrDefault(d => d is IDiagnosticObjectGroupDataSource) as IDiagnosticObjectGroupDataSource; } }
            public IParameterCodesSource ParameterCodeSource { get { return DataSources.FirstOrDefault(d => d is IParameterCodesSource) as IParameterCodesSource; } }
            internal Fingerprint Fingerprint { get; set; }
            internal Tea2PlusNode Node;
            internal IVehicle Vehicle;
            internal INodeEx OriginalNode;
            internal IVehicle OriginalVehicle;
            internal Communication.IConnection Connection;
            internal FilterExpression<IParameterFilter> Filter;
            internal ParameterProperties Properties;
            internal bool abortOnError, abortOnAdapterError;
            /// <summary>
            /// In the code here, request is used only to choose the completion log name.
            /// </summary>
            readonly object request;
            internal ParameterContext ParameterContext;

        }
    }
}
