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
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Tools;


namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary> This class contains methods and properties to execute a <see cref="AbortableResultCommandPart">ECU Parameter Request command</see>. Among 
    /// other things you can read out or check the implementation of this command part on specific <see cref="ECU"/> </summary>
    public partial class Tea2PlusParameterRequestBase : IMonitorable, ICommandControllable
    {
        /// <summary>Constructs a new inactive Tea2PlusParameterRequestBase instance: 
        /// - there is NO Connection: Connection instance needs to be set explicitly. </summary>
        public Tea2PlusParameterRequestBase()
        {
            using (log.privateLog.Constructor())
                Init(null);
        }

        /// <summary> Constructs a new inactive Tea2PlusParameterRequestBase instance with the given context: 
        /// The connection instance to be used to instantiate new commands can be provided as constructor parameter. </summary>
        /// <param name="connection">Connection instance to be used to execute the commands. </param>
        public Tea2PlusParameterRequestBase(IConnection connection)
        {
            using (log.privateLog.Constructor())
                Init(connection);
        }

        public IList<IDataSource> DataSources { get { return executable.DataSources; } }
        IParameterDataSource ParameterDataSource { get { return executable.ParameterDataSource; } }
        public IConnection Connection { get { return executable.Connection; } set { executable.Connection = value; } }

        internal static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        internal void LogInputsToApiLog(string callingMethod, string entityName, string entityValue)
        {
            LogApi(callingMethod + ": {0}: {1}", entityName, entityValue);
            LogApi("     Filter: {0}", Filter.MaybeNull());
            // Properties is dereferenced without a null check, so this throws when Properties has
            // not been set.
            LogApi("     Properties: [{0}], PreferredAccess: {1}, AbortOnError: {2}, AbortOnAdapterError: {3}", Properties.Flags, executable.PreferredAccess, executable.abortOnError, executable.abortOnAdapterError);
            LogApi("     Fingerprint: {0}", Fingerprint.MaybeNull());
            LogApi("     DataSources: [{0}]", DataSources.Select(d => d.GetDescription()).Format());
            LogApi("     Connection: {0}", Connection.MaybeNull());
            LogApi("     ParameterContext: {0}", GetContextString());

        }

        string GetContextString() => executable.ParameterContext != null ? $"Scope: {executable.ParameterContext.Scope}, Type: {executable.ParameterContext.ContextType}" : "none";
        /// <summary>
        /// Logging goes through TryLog so that a logging failure does not reach the caller.
        /// </summary>
        internal static void LogApi(string format, params object?[] args) => BothLogs.TryLog(() => {
            APILog.API(format, args);
        });
        internal static void LogOutput(string callingMethod, IParameterResults result)
        {
            // Only parameter and error codes are logged, with their counts, not the values.
            LogApi("{0}: {1}, {2}", callingMethod,
                    ApiLogger.FormatWithCount("parameters", result.Select(p => p.Id.Code)),
                    ApiLogger.FormatWithCount("errors", result.Errors.Select(e => e.ParameterId.Code)));
            if (result.ParameterContext != null)
                LogApi("     ParameterContext: {0}", result.ParameterContext.ToString(true));
        }

        internal static void LogException(string callingMethod, Exception exception)
        {
            LogApi("{0}: Exception: {1}", callingMethod, exception);
        }


        static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusParameterRequestBase)));

        /// <summary>
        /// Rejects any IFingerprint that is not the Tea2Plus Fingerprint, null included, because a
        /// type pattern never matches null.
        /// </summary>
        internal static void VadidateFingerprintType(IFingerprint value)
        {
            if (value is not Entities.Fingerprint) throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected."));
        }

        /// <summary> Specifies the fingerprint of the selected vehicle or installation context. </summary>
        public Fingerprint Fingerprint
        {
            get { return executable.Fingerprint; }
            set { executable.Fingerprint = value; }
        }

        /// <summary> Specifies the priority of the parameter operation. </summary>
        public int Priority {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        /// <summary> Sets or gets the type of parameter access preferred. </summary>
        /// <value>Can only be one of two distinct values: AddressParameter, DIDParameter</value>
        public ParameterAccessType PreferredAccessType {
            get { return executable.PreferredAccess; }
            set {
                // Flag combinations are rejected: only the two single values may be set, anything
                // else throws and leaves the current value unchanged.
                if (value != ParameterAccessType.AddressParameter && value != ParameterAccessType.DIDParameter) throw new ArgumentOutOfRangeException("Value of PreferredAccessType can only be AddressParameter or DIDParameter! Combinations are prohibited.");
                executable.PreferredAccess = value;
            }
        }

        internal bool optimizeAddressParameterReading;
        public bool OptimizeAddressParameterReading
        {
            get { return optimizeAddressParameterReading; }
            set
            {
                optimizeAddressParameterReading = value;
            }
        }

        /// <summary> This property can be used to specify additional filter criteria when retrieving parameters. </summary>
        /// <see cref="IParameterFilter"/>
        /// <category>Filter Settings</category>
        public FilterExpression<IParameterFilter> Filter
        {
            get { return executable.Filter; }
            set {
                executable.Filter = value;
            }
        }
        /// <summary>
        /// Timing comes from the executor, so it covers the runs started through ExecuteAsync.
        /// </summary>
        public TimeMonitor Monitor { get { return executor.Monitor; } }

        /// <summary> Specified the requested properties of the parameters. </summary>
        public ParameterProperties Properties {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        /// <summary>
        /// The executable and executor are created together for each instance; the executable keeps
        /// this object so completion logging can name the request type.
        /// </summary>
        void Init(IConnection connection)
        {
            executable = new Tea2PlusParameterRequestBase.Executable(this);
            executor = new Executor<IParameterResults, IList<Tea2PlusParameter>>(executable);
            // Set through the property, so the connection is stored on the executable, which is
            // where the run reads it.
            Connection = connection;
        }

        internal Tea2PlusParameterRequestBase.Executable executable;
        Executor<IParameterResults, IList<Tea2PlusParameter>> executor;

        /// <summary> Asynchronously executes the parameter request with optional progress reporting and cancellation. </summary>
        /// <param name="progress">Optional: Progress type that will be reported during execution, when the underlying operation supports it.</param>
        /// <param name="cancellationToken">Cancels the execution.</param>
        /// <returns>IParameterResults: All parameters which match the provided filter. </returns>
        /// <example>Example usage:
        /// <code>var results = await parameterRequestInstance.ExecuteAsync(progressCallback);</code></example>
        public virtual Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress, CancellationToken cancellationToken)
        {
            // Exceptions thrown while starting the run are logged and rethrown; faults inside the
            // returned task do not pass through here.
            try
            {
                // Turns raw executor progress, a Progress with a parameter list, into
                // ParameterRequestProgress for the caller.
                var pa = new ProgressAdapter<ParameterRequestProgress>(progress, ProgressMapper);
                return executor.RunAsync(cancellationToken, pa);
            }
            catch (Exception ex)
            {
                BothLogs.TryLog(() => APILog.API("Tea2PlusParameterRequestBase.ExecuteAsync: Exception: {0}", ex));
                throw;
            }
        }

        /// <summary>
        /// Overload with optional progress callback.
        /// </summary>
        public virtual Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress)
        {
            return ExecuteAsync(progress, default(CancellationToken));
        }

        /// <summary>
        /// Overload with cancellation support.
        /// </summary>
        public virtual Task<IParameterResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Overload without callbacks.
        /// </summary>
        public virtual Task<IParameterResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default(CancellationToken));
        }

        /// <summary>
        /// A value that is not a Tea2PlusParameter list yields null parameters; the percentage is
        /// passed on either way.
        /// </summary>
        static ParameterRequestProgress ProgressMapper((Progress progress, object value) touple)
        {
            var progress = touple.progress;
            var value = touple.value as IList<Tea2PlusParameter>;
            return new ParameterRequestProgress(value?.Cast<IParameter>().ToList(), progress.Percentage);
        }

        /// <summary> Returns a string that represents the current object. </summary>
        public override string ToString()
        {
            return (Connection != null) ? string.Format("Tea2PlusParameterRequestBase [{0}]", Connection) : "Tea2PlusParameterRequestBase";
        }

        #region ICommandControllable implementation

        public ICommandControl CommandControl { get { return executable.CommandControl; } set {
                // Authorization is checked before the control is stored, so an unauthorized caller
                // leaves the current control unchanged.
                ApiAuthorizer.Authorize(MethodAuthorization.SetHashLookup);
                executable.CommandControl = value;
            } }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, so the message names only the
        /// earliest missing setting.
        /// </summary>
        protected virtual void ValidateCommand()
        {
            if (Properties == null)
            {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }
            if (ParameterDataSource == null)
            {
                throw log.Fatal(new InvalidOperationException("IParameterDataSource required."));
            }
            // A connection is needed only when values are to be read; metadata-only requests may
            // run without one.
            if (Properties.HasFlag(ParameterProperty.Value) || Properties.HasFlag(ParameterProperty.RelatedValues))
            {
                if (Connection == null)
                {
                    throw log.Fatal(new InvalidOperationException("Connection is required for Value property."));
                }
            }
            // A ParameterContext only makes sense when values are read, so it is refused without
            // Value or RelatedValues.
            if (!(Properties.HasFlag(ParameterProperty.Value) || Properties.HasFlag(ParameterProperty.RelatedValues)) && executable.ParameterContext != null)
            {
                throw log.Fatal(new InvalidOperationException("ParameterContext requires property Value."));
            }
            if (Filter != null)
            {
                // Every part of the filter must be a Tea2Plus parameter filter; a mixed expression
                // is rejected as a whole.
                if (!FilterExpression<IParameterFilter>.ContainsOnly<ITea2PlusParameterFilter>(Filter))
                {
                    throw log.Fatal(new InvalidOperationException("Filter type not supported."));
                }
            }
            else
            {
                // A null filter is refused rather than read as match all, so at least one filter
                // criterion is always required.
                throw log.Fatal(new InvalidOperationException("A filter must be provided."));
            }
        }
        #endregion ICommandControllable implementation
    }
}
