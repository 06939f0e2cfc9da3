using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture
{
    /// <summary>
    /// Interface for the class descriebed in the GOF.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        INodeRequest CreateNodeRequest();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>The created command.</returns>
        INodeRequest CreateNodeRequest(IConnection connection);

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        ITrailerNodeRequest CreateTrailerNodeRequest();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>The created command.</returns>
        ITrailerNodeRequest CreateTrailerNodeRequest(IConnection connection);

        /// <summary>
        /// Creates the fault request command without passing a connection.
        /// </summary>
        IFaultRequest CreateFaultRequest();

        /// <summary>
        /// Creates the fault request command bound to the given connection.
        /// </summary>
        IFaultRequest CreateFaultRequest(IConnection connection);

        /// <summary>
        /// Creates the trailer fault request command. This overload passes no connection.
        /// </summary>
        ITrailerFaultRequest CreateTrailerFaultRequest();
        /// <summary>
        /// Creates the trailer fault request command bound to the given connection.
        /// </summary>
        ITrailerFaultRequest CreateTrailerFaultRequest(IConnection connection);

        /// <summary>
        /// Creates the vehicle fault request command. This overload passes no connection.
        /// </summary>
        IVehicleFaultRequest CreateVehicleFaultRequest();
        /// <summary>
        /// Creates the vehicle fault request command bound to the given connection.
        /// </summary>
        IVehicleFaultRequest CreateVehicleFaultRequest(IConnection connection);

        /// <summary>
        /// Creates the fault count request command without passing a connection.
        /// </summary>
        IFaultCountRequest CreateFaultCountRequest();

        /// <summary>
        /// Creates the fault count request command bound to the given connection.
        /// </summary>
        IFaultCountRequest CreateFaultCountRequest(IConnection connection);

        /// <summary>
        /// Creates the prefailed DTCs request command without passing a connection.
        /// </summary>
        IPrefailedDtcsRequest CreatePrefailedDtcsRequest();

        /// <summary>
        /// Creates the prefailed DTCs request command bound to the given connection.
        /// </summary>
        IPrefailedDtcsRequest CreatePrefailedDtcsRequest(IConnection connection);



        /// <summary>
        /// Gets the session manager.
        /// </summary>
        ISessionManager SessionManager { get; }

        /// <summary>
        /// Creates the fault clearing command without passing a connection.
        /// </summary>
        IFaultClearing CreateFaultClearing();

        /// <summary>
        /// Creates the fault clearing command bound to the given connection.
        /// </summary>
        IFaultClearing CreateFaultClearing(IConnection connection);

        /// <summary>
        /// Creates the vehicle-wide fault clearing command. This overload passes no connection.
        /// </summary>
        IVehicleFaultClearing CreateVehicleFaultClearing();

        /// <summary>
        /// Creates the vehicle-wide fault clearing command bound to the given connection.
        /// </summary>
        IVehicleFaultClearing CreateVehicleFaultClearing(IConnection connection);

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        IParameterRequest CreateParameterRequest();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <param name="abortOnError">if true, the command will abort when an error occur</param>
        /// <returns>The created command.</returns>
        IParameterRequest CreateParameterRequest(IConnection connection, bool abortOnError);

        /// <summary>
        /// Like CreateParameterRequest with abortOnError: when true, the command stops at the first
        /// error instead of continuing.
        /// </summary>
        IVehicleParameterRequest CreateVehicleParameterRequest(IConnection connection, bool abortOnError);
        /// <summary>
        /// Creates the vehicle parameter request command without passing a connection.
        /// </summary>
        IVehicleParameterRequest CreateVehicleParameterRequest();
        /// <summary>
        /// Creates the vehicle parameter update command. There is no overload here that takes a
        /// connection.
        /// </summary>
        IVehicleParameterUpdate CreateVehicleParameterUpdate();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>The created command.</returns>
        IParameterRequest CreateParameterRequest(IConnection connection);

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        IParameterUpdate CreateParameterUpdate();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>The created command.</returns>
        IParameterUpdate CreateParameterUpdate(IConnection connection);

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        IParameterMonitoring CreateParameterMonitoring();

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>The created command.</returns>
        IParameterMonitoring CreateParameterMonitoring(IConnection connection);

        /// <summary>
        /// Creates a parameter entity that will contained data specified in the parameters.
        /// </summary>
        /// <param name="name">Name of the parameter that is registered in FDM.</param>
        /// <param name="node">Node that the parameter should be given attributes from.</param>
        /// <returns>A parameter entity</returns>
        IParameter CreateParameter(string name, INode node);


        /// <summary>
        /// Creates a parameter properties class where flags for chosen properties are set.
        /// </summary>
        /// <param name="flags">Flags for what properties that should be read.
        /// Multiple ParameterProperty can be combined by the | operator.</param>
        /// <returns>A parameter properties class.</returns>
        Commands.ParameterRequest.IParameterProperties CreateParameterProperties(Commands.ParameterRequest.ParameterProperty flags);

        /// <summary>
        /// Creates the command;
        /// </summary>
        /// <returns>The created command.</returns>
        IOnVehicleTestRequest CreateOnVehicleTestRequest();

        /// <summary>
        /// Creates an on vehicle test run command;
        /// </summary>
        /// <returns>An on vehicle test run command.</returns>
        IOnVehicleTestRun CreateOnVehicleTestRun();

        /// <summary>
        /// Creates an on vehicle test run command
        /// </summary>
        /// <param name="connection">The connection which the command should use</param>
        /// <returns>An on vehicle test run command.</returns>
        IOnVehicleTestRun CreateOnVehicleTestRun(IConnection connection);

        /// <summary>
        /// Creates the parameter control command without passing a connection.
        /// </summary>
        IParameterControl CreateParameterControl();

        /// <summary>
        /// Creates the parameter control command bound to the given connection.
        /// </summary>
        IParameterControl CreateParameterControl(IConnection connection);

        /// <summary>
        /// Creates the vehicle mode request command without passing a connection.
        /// </summary>
        IVehicleModeRequest CreateVehicleModeRequest();

        /// <summary>
        /// Creates the vehicle mode request command bound to the given connection.
        /// </summary>
        IVehicleModeRequest CreateVehicleModeRequest(IConnection connection);

        /// <summary>
        /// Creates the vehicle power state request command without passing a connection.
        /// </summary>
        IVehiclePowerStateRequest CreateVehiclePowerStateRequest();

        /// <summary>
        /// Creates the vehicle power state request command bound to the given connection.
        /// </summary>
        IVehiclePowerStateRequest CreateVehiclePowerStateRequest(IConnection connection);

        /// <summary>
        /// Creates the vehicle power state control command bound to the given connection.
        /// </summary>
        IVehiclePowerStateControl CreateVehiclePowerStateControl(IConnection connection);

        /// <summary>
        /// Creates the vehicle power state control command without passing a connection.
        /// </summary>
        IVehiclePowerStateControl CreateVehiclePowerStateControl();

        /// <summary>
        /// Creates the fingerprint request command without passing a connection.
        /// </summary>
        IFingerprintRequest CreateFingerprintRequest();

        /// <summary>
        /// Creates the fingerprint request command bound to the given connection.
        /// </summary>
        IFingerprintRequest CreateFingerprintRequest(IConnection connection);

        /// <summary>
        /// Creates the endorsement key request command without passing a connection.
        /// </summary>
        IEndorsementKeyRequest CreateEndorsementKeyRequest();

        /// <summary>
        /// Creates the endorsement key request command bound to the given connection.
        /// </summary>
        IEndorsementKeyRequest CreateEndorsementKeyRequest(IConnection connection);

        /// <summary>
        /// Creates the DTCO activation command without passing a connection.
        /// </summary>
        IActivateDtco CreateActivateDtco();

        /// <summary>
        /// Creates the DTCO activation command bound to the given connection.
        /// </summary>
        IActivateDtco CreateActivateDtco(IConnection connection);
    }
}
