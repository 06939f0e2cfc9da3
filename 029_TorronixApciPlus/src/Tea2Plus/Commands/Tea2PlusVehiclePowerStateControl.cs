using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterControl;
using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Properties;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    ///     A command used to send the VehiclePowerStateControl control request to a Tea2Plus.
    /// </summary>
    /// <example>
    ///     See the example in Torronix.ApciPlus.Tea2Plus.Commands.VehiclePowerStateControl namespace documentation.
    /// </example>
    public class Tea2PlusVehiclePowerStateControl : ICommand
    {
        /// <summary>
        /// Holds the requested state as validated by the PowerState setter; it is only read when
        /// the command is prepared for execution.
        /// </summary>
        private VehiclePowerStateValue powerState;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateControl"/> class.
        /// </summary>
        public Tea2PlusVehiclePowerStateControl() : this(null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateControl"/> class that will use a <see cref="IConnection"/>.
        /// </summary>
        /// <param name="connection">
        ///     The <see cref="IConnection"/> that should be used to communicate with the target device or <c>null</c>.
        /// </param>
        public Tea2PlusVehiclePowerStateControl(IConnection connection)
        {
            // All communication, action, priority and connection settings are delegated to this
            // inner parameter-control command, which is created once and reused for every
            // execution.
            this.controlCommand = new Tea2PlusParameterControl(connection);
        }

        /// <summary>
        ///     Sets the identifier of the Tea2Plus node to send the control to using the fields of the <paramref name="nodeId"/> (PhysicalAddress).
        /// </summary>
        /// <param name="nodeId">
        ///     The <see cref="Tea2PlusNodeId"/> identifier of the ECU node on the Tea2Plus as specific as possible.
        /// </param>
        public void SetNode(Tea2PlusNodeId nodeId)
        {
            // Only the physical address of the given node is used; the node name is fixed to zeros
            // and the MSW is the constant of this class.
            controlCommand.SetNode(new Tea2PlusNode(Msw, new NodeName(0, 0), nodeId.PhysicalAddress));
        }

        /// <summary>
        ///     Gets or sets the value the vehicle power shall be controlled to. The value must be either 'off' or 'on'.
        /// </summary>
        public VehiclePowerStateValue PowerState
        {
            get
            {
                return powerState;
            }
            set
            {
                // Any other enum value is rejected so that PrepareCommand only ever writes 'off'
                // or 'on' into the parameter record.
                if (value == VehiclePowerStateValue.Off || value == VehiclePowerStateValue.On)
                {
                    powerState = value;
                }
                else
                {
                    // The single-argument constructor of this exception takes a parameter name, so
                    // this text ends up as ParamName rather than as the message.
                    throw new ArgumentOutOfRangeException("Only values 'off' or 'on' are valid.");
                }
            }
        }

        /// <summary>
        ///     Gets or sets the control action of this command. The default value is <see cref="ControlAction.ShortTermAdjustment"/>.
        /// </summary>
        public ControlAction Action
        {
            get
            {
                return controlCommand.Action;
            }
            set
            {
                controlCommand.Action = value;
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="IConnection"/> to use, or <c>null</c> if it's about to be determined during runtime.
        /// </summary>
        public IConnection? Connection
        {
            get
            {
                return controlCommand.Connection;
            }
            set
            {
                controlCommand.Connection = value;
            }
        }

        /// <summary>
        /// Asynchronously sends the VehiclePowerStateControl control command using this command's settings.
        /// </summary>
        /// <param name="progress">
        /// The <see cref="IProgress{T}"/> that will receive progress notifications during asynchronous execution or <c>null</c> to omit progress notifications.
        /// </param>
        /// <param name="cancellationToken">
        /// The <see cref="CancellationToken"/> that can be used to cancel the command, or <see cref="CancellationToken.None"/>.
        /// </param>
        /// <returns>
        /// A <see cref="Task{T}"/> that represents the asynchronous execution.
        /// The <see cref="VehiclePowerStateControlResults"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If the <paramref name="cancellationToken"/> has already been canceled.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the control action type configuration is invalid.
        /// </exception>
        public async Task<VehiclePowerStateControlResults> ExecuteAsync(IProgress<VehiclePowerStateControlProgress> progress, CancellationToken cancellationToken)
        {
            // The parameter is rebuilt on every call, so changes to PowerState made between
            // executions are picked up.
            PrepareCommand();

            // A null progress gives a null mapped progress, so the inner command then sends no
            // notifications.
            var progressToParameterControl = ProgressMapper(progress);

            // The "as" cast yields null if the inner result is not a ParameterControlResults, and
            // that null is then passed to the results constructor.
            ParameterControlResults reply = await controlCommand.ExecuteAsync(progressToParameterControl, cancellationToken) as ParameterControlResults;

            return new VehiclePowerStateControlResults(reply);
        }

        /// <summary>
        /// Asynchronously sends the VehiclePowerStateControl control command using this command's settings.
        /// </summary>
        /// <param name="progress">
        /// The <see cref="IProgress{T}"/> that will receive progress notifications during asynchronous execution or <c>null</c> to omit progress notifications.
        /// </param>
        /// <returns>
        /// A <see cref="Task{T}"/> that represents the asynchronous execution.
        /// The <see cref="VehiclePowerStateControlResults"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the control action type configuration is invalid.
        /// </exception>
        public async Task<VehiclePowerStateControlResults> ExecuteAsync(IProgress<VehiclePowerStateControlProgress> progress)
        {
            return await ExecuteAsync(progress, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously sends the VehiclePowerStateControl control command using this command's settings.
        /// </summary>
        /// <param name="cancellationToken">
        /// The <see cref="CancellationToken"/> that can be used to cancel the command, or <see cref="CancellationToken.None"/>.
        /// </param>
        /// <returns>
        /// A <see cref="Task{T}"/> that represents the asynchronous execution.
        /// The <see cref="VehiclePowerStateControlResults"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If the <paramref name="cancellationToken"/> has already been canceled.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the control action type configuration is invalid.
        /// </exception>
        public async Task<VehiclePowerStateControlResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            // A named argument is used here because a bare null would be ambiguous between the
            // overloads.
            return await ExecuteAsync(progress: null, cancellationToken);
        }

        /// <summary>
        /// Asynchronously sends the VehiclePowerStateControl control command using this command's settings.
        /// </summary>
        /// <returns>
        /// A <see cref="Task{T}"/> that represents the asynchronous execution.
        /// The <see cref="VehiclePowerStateControlResults"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the control action type configuration is invalid.
        /// </exception>
        public async Task<VehiclePowerStateControlResults> ExecuteAsync()
        {
            return await ExecuteAsync(progress: null, CancellationToken.None);
        }

        /// <summary>
        /// Maps a <see cref="VehiclePowerStateControlProgress"/> to a <see cref="ParameterControlProgress"/>.
        /// </summary>
        /// <param name="progress">
        /// The <see cref="IProgress{T}"/> that will receive <see cref="VehiclePowerStateControlProgress"/> or <c>null</c> to omit progress notifications.
        /// </param>
        /// <returns>
        /// The <see cref="IProgress{T}"/> that will receive <see cref="ParameterControlProgress"/> or <c>null</c> if <paramref name="progress"/> is <c>null</c>.
        /// </returns>
        private static Progress<ParameterControlProgress> ProgressMapper(IProgress<VehiclePowerStateControlProgress> progress)
        {
            // Progress<T> captures the synchronization context that is current when it is created,
            // so the mapped callbacks are posted to that context and not to the thread that
            // reports.
            Progress<ParameterControlProgress> mappedProgress = null;
                
            if (progress != null)
            {
                mappedProgress = new Progress<ParameterControlProgress>((ParameterControlProgress args) =>
                {
                    // Only the percentage is carried across; any other progress data from the
                    // parameter control is dropped.
                    VehiclePowerStateControlProgress newArgs = new VehiclePowerStateControlProgress(args.ProgressPercentage);
                    progress.Report(newArgs);
                });

            }
            return mappedProgress;
        }

        private void PrepareCommand()
        {
            // The power state is accessed as the single-byte, big-endian data identifier 0x0101
            // with access levels of zero for both read and read-write.
            DidParameterBinding didBinding = new DidParameterBinding(isBigEndian: true, dataIdentifier: 0x0101, readAccessLevel: 0, readWriteAccessLevel: 0, didDataSize: 1);
            // This binding has no address binding, and reading and writing are both done through
            // the DID.
            ParameterBinding binding = new ParameterBinding(addressBinding: null, didBinding: didBinding, currentReadAccessType: ParameterAccessType.DIDParameter, readAccessTypes: ParameterAccessType.DIDParameter, writeAccessTypes: ParameterAccessType.DIDParameter, parameterCode: ParameterCode, msw: Msw, displayCondition: string.Empty);
            // The parameter definition comes from embedded XML resources, so its layout must match
            // the DID size of one byte given above.
            Tea2PlusParameter parameter = Tea2PlusParameter.CreateFromXmlDefinition(Resources.PowerStateP1DNT, Resources.GlobalsP1DNT, binding);
            (parameter.Value as IEnumRecord).Value = (byte)powerState;
            this.controlCommand.InputOutput = parameter;
        }

        /// <summary>
        ///     Gets or sets the priority that will be given to this command when sent ahead of others.
        ///     The default value is 0 (lowest priority). If there are more than 1 command awaiting execution
        ///     and their priority is the same, then they'll be served in the order they were created.
        /// </summary>
        public int Priority
        {
            get
            {
                return controlCommand.Priority;
            }
            set
            {
                controlCommand.Priority = value;
            }
        }

        #region Data
        private readonly Tea2PlusParameterControl controlCommand;
        private const string ParameterCode = "P1DNT";
        private const string Msw = "00000000";

        /// <summary>
        /// This is a minimal binding with fixed values, used only to build the power-state
        /// parameter.
        /// </summary>
        private class ParameterBinding : IParameterBinding, IEquatable<IParameterBinding>, ICloneable
        {
            private IAddressParameterBinding addressBinding;
            private IDIDParameterBinding didBinding;

            public ParameterBinding(IAddressParameterBinding addressBinding,
                                    IDIDParameterBinding didBinding,
                                    ParameterAccessType currentReadAccessType,
                                    ParameterAccessType readAccessTypes,
                                    ParameterAccessType writeAccessTypes,
                                    string parameterCode,
                                    string msw,
                                    string displayCondition)
            {
                this.addressBinding = addressBinding;
                this.didBinding = didBinding;

                CurrentReadAccessType = currentReadAccessType;
                ReadAccessTypes = readAccessTypes;
                WriteAccessTypes = writeAccessTypes;

                ParameterCode = parameterCode;
                Msw = msw;
                DisplayCondition = displayCondition;
            }

            /// <summary>
            /// Copy constructor used by Clone. The address and DID bindings are shared with the
            /// source object, not cloned.
            /// </summary>
            private ParameterBinding(ParameterBinding binding)
            {
                CurrentReadAccessType = binding.CurrentReadAccessType;
                ReadAccessTypes = binding.ReadAccessTypes;
                WriteAccessTypes = binding.WriteAccessTypes;
                ParameterCode = binding.ParameterCode;
                Msw = binding.Msw;
                DisplayCondition = binding.DisplayCondition;

                addressBinding = binding.GetAddressBinding();
                didBinding = binding.GetDIDBinding();
            }

            /// <summary>
            /// Equality is not supported, so any caller that compares bindings will get an
            /// exception.
            /// </summary>
            [Obsolete("Not Supported, Implemented due to Interface")]
            public bool Equals(IParameterBinding? other)
            {
                throw new NotSupportedException("Not Supported, Implemented due to Interface");
            }

            public object Clone()
            {
                return new ParameterBinding(this);
            }

            // Access permissions
            public ParameterAccessType CurrentReadAccessType { get; private set; }
            public ParameterAccessType ReadAccessTypes { get; private set; }
            public ParameterAccessType WriteAccessTypes { get; private set; }

            // DID
            public string ParameterCode { get; private set; }
            public string Msw { get; private set; }
            public string DisplayCondition { get; set; }

            public IAddressParameterBinding GetAddressBinding()
            {
                return addressBinding;
            }

            public IDIDParameterBinding GetDIDBinding()
            {
                return didBinding;
            }
        }

        /// <summary>
        /// This is an immutable description of the DID, so Clone yields an equal instance.
        /// </summary>
        private class DidParameterBinding : IDIDParameterBinding, ICloneable
        {
            public DidParameterBinding(bool isBigEndian, ushort dataIdentifier, byte readAccessLevel, byte readWriteAccessLevel, uint didDataSize)
            {
                IsBigEndian = isBigEndian;
                DataIdentifier = dataIdentifier;
                ReadAccessLevel = readAccessLevel;
                ReadWriteAccessLevel = readWriteAccessLevel;
                DidDataSize = didDataSize;
            }

            public object Clone()
            {
                return new DidParameterBinding(IsBigEndian, DataIdentifier, ReadAccessLevel, ReadWriteAccessLevel, DidDataSize);
            }

            public bool IsBigEndian { get; private set; }
            public ushort DataIdentifier { get; private set; }
            public byte ReadAccessLevel { get; private set; }
            public byte ReadWriteAccessLevel { get; private set; }
            public uint DidDataSize { get; private set; }
        }
        #endregion Data
    }
}
