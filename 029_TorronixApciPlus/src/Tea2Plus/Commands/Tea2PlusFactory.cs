using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Class for creating TEA2 Plus requests
    /// </summary>
    public class Tea2PlusFactory : ITea2PlusFactory
    {
        /// <summary>
        /// Creates node request
        /// </summary>
        /// <returns>Node request</returns>
        public INodeRequest CreateNodeRequest()
        {
            return new Tea2PlusNodeRequest();
        }

        /// <summary>
        /// Creates node request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Node request</returns>
        public INodeRequest CreateNodeRequest(IConnection connection)
        {
            return new Tea2PlusNodeRequest(connection);
        }

        /// <summary>
        /// Creates node trailer request
        /// </summary>
        /// <returns>TrailerNodeRequest</returns>
        public ITrailerNodeRequest CreateTrailerNodeRequest()
        {
            return new Tea2PlusTrailerNodeRequest();
        }

        /// <summary>
        /// Creates trailer node request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>TrailerNodeRequest</returns>
        public ITrailerNodeRequest CreateTrailerNodeRequest(IConnection connection)
        {
            return new Tea2PlusTrailerNodeRequest(connection);
        }

        /// <summary>
        /// Creates fault request
        /// </summary>
        /// <returns>Fault request</returns>
        public IFaultRequest CreateFaultRequest()
        {
            return new Tea2PlusFaultRequest();
        }

        /// <summary>
        /// Creates fault request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fault request</returns>
        public IFaultRequest CreateFaultRequest(IConnection connection)
        {
            return new Tea2PlusFaultRequest(connection);
        }

        /// <summary>
        /// Creates trailer fault request
        /// </summary>
        /// <returns>Trailer Fault request</returns>
        public ITrailerFaultRequest CreateTrailerFaultRequest()
        {
            return new Tea2PlusTrailerFaultRequest();
        }

        /// <summary>
        /// Creates trailer fault request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Trailer Fault request</returns>
        public ITrailerFaultRequest CreateTrailerFaultRequest(IConnection connection)
        {
            return new Tea2PlusTrailerFaultRequest(connection);
        }

        /// <summary>
        /// Creates vehicle fault request
        /// </summary>
        /// <returns>Fault request</returns>
        public IVehicleFaultRequest CreateVehicleFaultRequest()
        {
            return new Tea2PlusVehicleFaultRequest();
        }

        /// <summary>
        /// Creates vehicle fault request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fault request</returns>
        public IVehicleFaultRequest CreateVehicleFaultRequest(IConnection connection)
        {
            return new Tea2PlusVehicleFaultRequest(connection);
        }

        /// <summary>
        /// Creates fault count request
        /// </summary>
        /// <returns>Fault count request</returns>
        public IFaultCountRequest CreateFaultCountRequest()
        {
            return new Tea2PlusFaultCountRequest();
        }

        /// <summary>
        /// Creates fault count request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fault count request</returns>
        public IFaultCountRequest CreateFaultCountRequest(IConnection connection)
        {
            return new Tea2PlusFaultCountRequest(connection);
        }

        /// <summary>
        /// Creates prefailed DTCs request
        /// </summary>
        /// <returns>Prefailed DTCs request</returns>
        public IPrefailedDtcsRequest CreatePrefailedDtcsRequest()
        {
            return new PrefailedDtcsRequest();
        }

        /// <summary>
        /// Creates Prefailed DTCs request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Prefailed DTCs request</returns>
        public IPrefailedDtcsRequest CreatePrefailedDtcsRequest(IConnection connection)
        {
            return new PrefailedDtcsRequest(connection);
        }

        /// <summary>
        /// Creates fault clearing
        /// </summary>
        /// <returns>Fault clearing</returns>
        public IFaultClearing CreateFaultClearing()
        {
            return new Tea2PlusFaultClearing();
        }

        /// <summary>
        /// Creates fault clearing
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fault clearing</returns>
        public IFaultClearing CreateFaultClearing(IConnection connection)
        {
            return new Tea2PlusFaultClearing(connection);
        }

        /// <summary>
        /// Creates vehicle fault clearing
        /// </summary>
        /// <returns>Vehicle fault clearing</returns>
        public IVehicleFaultClearing CreateVehicleFaultClearing()
        {
            return new Tea2PlusVehicleFaultClearing();
        }

        /// <summary>
        /// Creates vehicle fault clearing
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Vehicle fault clearing</returns>
        public IVehicleFaultClearing CreateVehicleFaultClearing(IConnection connection)
        {
            return new Tea2PlusVehicleFaultClearing(connection);
        }

        /// <summary>
        /// Creates parameter request
        /// </summary>
        /// <returns>Parameter request</returns>
        public IParameterRequest CreateParameterRequest()
        {
            return new Tea2PlusParameterRequest();
        }

        /// <summary>
        /// Creates parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <param name="abortOnError">Indicates if request should end on error</param>
        /// <returns>Parameter request</returns>
        public IParameterRequest CreateParameterRequest(IConnection connection, bool abortOnError)
        {
            // The third constructor argument is always false in this factory, for both node and
            // vehicle parameter requests.
            return new Tea2PlusParameterRequest(connection, abortOnError, false);
        }

        /// <summary>
        /// Creates vehicle parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <param name="abortOnError">Indicates if request should end on error</param>
        /// <returns>Parameter request</returns>
        public IVehicleParameterRequest CreateVehicleParameterRequest(IConnection connection, bool abortOnError)
        {
            // This uses the same false third argument as CreateParameterRequest, so node and
            // vehicle parameter requests are set up the same way.
            return new Tea2PlusVehicleParameterRequest(connection, abortOnError, false);
        }

        /// <summary>
        /// Creates vehicle parameter request
        /// </summary>
        /// <returns>Parameter request</returns>
        public IVehicleParameterRequest CreateVehicleParameterRequest()
        {
            return new Tea2PlusVehicleParameterRequest();
        }

        /// <summary>
        /// Creates vehicle parameter update
        /// </summary>
        /// <returns>Vehicle parameter update</returns>
        public IVehicleParameterUpdate CreateVehicleParameterUpdate()
        {
            return new Tea2PlusVehicleParameterUpdate();
        }

        /// <summary>
        /// Creates node parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Parameter request</returns>
        public IParameterRequest CreateParameterRequest(IConnection connection)
        {
            // With no abortOnError argument, this overload defaults to true: a node parameter
            // request stops on the first error. The TEA2 factory instead leaves the choice to
            // ParameterRequest(connection).
            return new Tea2PlusParameterRequest(connection, true, false);
        }

        /// <summary>
        /// Creates node parameter update
        /// </summary>
        /// <returns>Parameter update</returns>
        public IParameterUpdate CreateParameterUpdate()
        {
            return new Tea2PlusParameterUpdate();
        }

        /// <summary>
        /// Creates node parameter update
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Parameter update</returns>
        public IParameterUpdate CreateParameterUpdate(IConnection connection)
        {
            return new Tea2PlusParameterUpdate(connection);
        }

        /// <summary>
        /// Creates parameter monitoring request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>ParameterMonitoring request</returns>
        public IParameterMonitoring CreateParameterMonitoring(IConnection connection)
        {
            return new Tea2PlusParameterMonitoring(connection);
        }

        /// <summary>
        /// Creates parameter properties
        /// </summary>
        /// <param name="flags">Properties we need</param>
        /// <returns>Parameter properties</returns>
        public Architecture.Commands.ParameterRequest.IParameterProperties
            CreateParameterProperties(
             Architecture.Commands.ParameterRequest.ParameterProperty flags)
        {
            // This is a plain flag holder built from shared Architecture types, so it is the same
            // for every protocol that this factory serves.
            return new Architecture.Commands.ParameterRequest.ParameterProperties { Flags = flags };
        }

        /// <summary>
        /// Creates on vehicle test request
        /// </summary>
        /// <returns>On vehicle test request</returns>
        public IOnVehicleTestRequest CreateOnVehicleTestRequest()
        {
            return new Tea2PlusOnVehicleTestRequest();
        }

        /// <summary>
        /// Creates on vehicle test run
        /// </summary>
        /// <returns>On vehicle test run</returns>
        public IOnVehicleTestRun CreateOnVehicleTestRun()
        {
            return new Tea2PlusOnVehicleTestRun();
        }

        /// <summary>
        /// Creates on vehicle test run
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>On vehicle test run return</returns>
        public IOnVehicleTestRun CreateOnVehicleTestRun(IConnection connection)
        {
            return new Tea2PlusOnVehicleTestRun(connection);
        }

        /// <inheritdoc/>
        public IActivateDtco CreateActivateDtco(IConnection connection)
        {
            return new ActivateDtco(connection);
        }

        /// <inheritdoc/>
        public Architecture.Sessions.ISessionManager
            SessionManager
        {
            // Every Tea2PlusFactory instance returns the same process-wide singleton. This means
            // session state is shared across all connections and across all factory instances.
            get { return Tea2PlusContext.SessionManager; }
        }

        /// <inheritdoc/>
        public IVehiclePowerStateControl CreateVehiclePowerStateControl(IConnection connection)
        {
            return new Tea2PlusVehiclePowerStateControl(connection);
        }

        /// <inheritdoc/>
        public IVehiclePowerStateControl CreateVehiclePowerStateControl()
        {
            return new Tea2PlusVehiclePowerStateControl();
        }

        /// <inheritdoc/>
        public IParameterControl CreateParameterControl()
        {
            return new Tea2PlusParameterControl();
        }

        /// <inheritdoc/>
        public IParameterControl CreateParameterControl(IConnection connection)
        {
            return new Tea2PlusParameterControl(connection);
        }

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <returns>SoftwareDownload request</returns>
        public ISoftwareDownload CreateSoftwareDownload()
        {
            return new Tea2PlusSoftwareDownload();
        }

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>SoftwareDownload request</returns>
        public ISoftwareDownload CreateSoftwareDownload(IConnection connection)
        {
            return new Tea2PlusSoftwareDownload(connection);
        }

        /// <inheritdoc/>
        public IFileTransfer CreateFileTransfer()
        {
            return new Tea2PlusFileTransfer();
        }

        /// <inheritdoc/>
        public IFileTransfer CreateFileTransfer(IConnection connection)
        {
            return new Tea2PlusFileTransfer(connection);
        }

        /// <summary>
        /// Creates parameter monitoring request
        /// </summary>
        /// <returns>ParameterMonitoring request</returns>
        public IParameterMonitoring CreateParameterMonitoring()
        {
            return new Tea2PlusParameterMonitoring();
        }

        /// <inheritdoc/>
        public IVehicleModeRequest CreateVehicleModeRequest()
        {
            return new Tea2PlusVehicleModeRequest();
        }

        /// <inheritdoc/>
        public IVehicleModeRequest CreateVehicleModeRequest(IConnection connection)
        {
            return new Tea2PlusVehicleModeRequest(connection);
        }

        /// <summary>
        /// Creates fingerprint request
        /// </summary>
        /// <returns>Fingerprint request</returns>
        public IFingerprintRequest CreateFingerprintRequest()
        {
            return new Tea2PlusFingerprintRequest();
        }

        /// <summary>
        /// Creates fingerprint request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fingerprint request</returns>
        public IFingerprintRequest CreateFingerprintRequest(IConnection connection)
        {
            return new Tea2PlusFingerprintRequest(connection);
        }

        /// <inheritdoc/>
        public IActivateDtco CreateActivateDtco()
        {
            return new ActivateDtco();
        }

        /// <inheritdoc/>
        public IVehiclePowerStateRequest CreateVehiclePowerStateRequest()
        {
            return new Tea2PlusVehiclePowerStateRequest();
        }

        /// <inheritdoc/>
        public IVehiclePowerStateRequest CreateVehiclePowerStateRequest(IConnection connection)
        {
            return new Tea2PlusVehiclePowerStateRequest(connection);
        }

        /// <summary>
        /// Creates data definition identifier request
        /// </summary>
        /// <returns>Data definition identifier request</returns>
        public IDefineDynamicDataIdentifierRequest CreateDefineDynamicDataIdentifierRequest()
        {
            return new Tea2PlusDefineDynamicDataIdentifierRequest();
        }

        /// <summary>
        /// Creates data definition identifier request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Data definition identifier request</returns>
        public IDefineDynamicDataIdentifierRequest CreateDefineDynamicDataIdentifierRequest(IConnection connection)
        {
            return new Tea2PlusDefineDynamicDataIdentifierRequest(connection);
        }

        /// <summary>
        /// Creates periodic data request
        /// </summary>
        /// <returns>Periodic data request</returns>
        public IReadPeriodicDataRequest CreateReadPeriodicDataRequest()
        {
            return new Tea2PlusReadPeriodicDataRequest();
        }

        /// <summary>
        /// Creates periodic data request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Periodic data request</returns>
        public IReadPeriodicDataRequest CreateReadPeriodicDataRequest(IConnection connection)
        {
            return new Tea2PlusReadPeriodicDataRequest(connection);
        }

        /// <summary>
        /// Creates parameter definition builder
        /// </summary>
        /// <returns>Parameter definition builder</returns>
        internal IParameterDefinitionBuilder CreateParameterDefinitionBuilder()
        {
            // This is internal and not part of ITea2PlusFactory, so it can be reached only within
            // this assembly through the concrete class.
            return new Tea2PlusParameterDefinitionBuilder();
        }

        /// <inheritdoc/>
        public IEndorsementKeyRequest CreateEndorsementKeyRequest()
        {
            return new Tea2PlusEndorsementKeyRequest();
        }

        /// <inheritdoc/>
        public IEndorsementKeyRequest CreateEndorsementKeyRequest(IConnection connection)
        {
            return new Tea2PlusEndorsementKeyRequest(connection);
        }
    }
}
