using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Communication;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/Tea2Factory/*" />
namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Class for creating TEA2 requests
    /// </summary>
    // ReSharper disable once InconsistentNaming, ClassCanBeSealed.Global
    public class Tea2Factory : ITea2Factory
    {
        /// <summary>
        /// Creates request
        /// </summary>
        /// <param name="request">Request</param>
        /// <param name="connection">Connection to use</param>
        /// <returns>Request</returns>
        public ICommand CreateRequest(Type request, IConnection connection)
        {

            // Only INodeRequest, IVehicleFaultRequest and IParameterRequest can be created by
            // Type. Any other type returns null. The type must match the interface exactly, so a
            // derived or concrete type also gives null.
            if (request == typeof(INodeRequest))
            {
                // A null connection is passed on unchanged to the request constructor.
                return CreateNodeRequest(connection);
            }

            if (request == typeof(IVehicleFaultRequest))
            {
                return CreateVehicleFaultRequest(connection);
            }

            if (request == typeof(IParameterRequest))
            {
                // This calls the overload without abortOnError, which creates
                // ParameterRequest(connection) with its own default error handling.
                return CreateParameterRequest(connection);
            }
            return null;
        }

        /// <summary>
        /// Creates node request
        /// </summary>
        /// <returns>Node request</returns>
        public INodeRequest CreateNodeRequest()
        {
            return new Tea2NodeRequest();
        }

        /// <summary>
        /// Creates node request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Node request</returns>
        public INodeRequest CreateNodeRequest(IConnection connection)
        {
            return new Tea2NodeRequest(connection);
        }

        /// <summary>
        /// Creates vehicle fault request
        /// </summary>
        /// <returns>Vehicle fault request</returns>
        public IVehicleFaultRequest CreateVehicleFaultRequest()
        {
            return new VehicleFaultRequest();
        }

        /// <summary>
        /// Creates vehicle fault request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Vehicle fault request</returns>
        public IVehicleFaultRequest CreateVehicleFaultRequest(IConnection connection)
        {
            return new VehicleFaultRequest(connection);
        }

        /// <summary>
        /// Creates fault clearing
        /// </summary>
        /// <returns>Fault clearing</returns>
        public IFaultClearing CreateFaultClearing()
        {
            return new FaultClearing();
        }

        /// <summary>
        /// Creates fault clearing
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fault clearing</returns>
        public IFaultClearing CreateFaultClearing(IConnection connection)
        {
            return new FaultClearing(connection);
        }

        /// <summary>
        /// Creates parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <param name="abortOnError">Indicates if request should end on error</param>
        /// <returns>Parameter request</returns>
        public IParameterRequest CreateParameterRequest(IConnection connection, bool abortOnError)
        {
            return new ParameterRequest(connection, abortOnError);
        }

        /// <summary>
        /// Creates vehicle parameter request
        /// </summary>
        /// <returns>Parameter request</returns>
        public IVehicleParameterRequest CreateVehicleParameterRequest()
        {
            return new VehicleParameterRequest();
        }

        /// <summary>
        /// Creates vehicle parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <param name="abortOnError">Indicates if request should end on error</param>
        /// <returns>Parameter request</returns>
        public IVehicleParameterRequest CreateVehicleParameterRequest(IConnection connection, bool abortOnError)
        {
            return new VehicleParameterRequest(connection, abortOnError);
        }

        /// <summary>
        /// Creates vehicle parameter update
        /// </summary>
        /// <returns>Vehicle parameter update</returns>
        public IVehicleParameterUpdate CreateVehicleParameterUpdate()
        {
            return new VehicleParameterUpdate();
        }

        /// <summary>
        /// Creates vehicle parameter update
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Vehicle parameter update</returns>
        public IVehicleParameterUpdate CreateVehicleParameterUpdate(IConnection connection)
        {
            return new VehicleParameterUpdate(connection);
        }

        /// <summary>
        /// Creates node parameter request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Parameter request</returns>
        public IParameterRequest CreateParameterRequest(IConnection connection)
        {
            return new ParameterRequest(connection);
        }

        /// <summary>
        /// Creates node parameter update
        /// </summary>
        /// <returns>Parameter update</returns>
        public IParameterUpdate CreateParameterUpdate()
        {
            return new ParameterUpdate();
        }

        /// <summary>
        /// Creates node parameter update
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Parameter update</returns>
        public IParameterUpdate CreateParameterUpdate(IConnection connection)
        {
            return new ParameterUpdate(connection);
        }

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <returns>SoftwareDownload request</returns>
        public ISoftwareDownload CreateSoftwareDownload()
        {
            return new SoftwareDownload();
        }

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>SoftwareDownload request</returns>
        public ISoftwareDownload CreateSoftwareDownload(IConnection connection)
        {
            return new SoftwareDownload(connection);
        }

        /// <summary>
        /// Creates parameter monitoring request
        /// </summary>
        /// <returns>ParameterMonitoring request</returns>
        public IParameterMonitoring CreateParameterMonitoring()
        {
            return new ParameterMonitoring();
        }

        /// <summary>
        /// Creates parameter monitoring request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>ParameterMonitoring request</returns>
        public IParameterMonitoring CreateParameterMonitoring(IConnection connection)
        {
            return new ParameterMonitoring(connection);
        }
        /// <summary>
        /// Creates TEA2 item with the given name
        /// </summary>
        /// <param name="name">Name of item</param>
        /// <param name="node">Node to use</param>
        /// <returns>Item that has the given data items</returns>
        public IParameter CreateParameter(string name, INode node)
        {
            // The name and node arguments are ignored. Every call returns a new parameter from
            // CreateTea2Parameter with no arguments.
            return Tea2Parameter.CreateTea2Parameter();
        }

        /// <inheritdoc/>
        public IVehiclePowerStateRequest CreateVehiclePowerStateRequest()
        {
            return new Tea2VehiclePowerStateRequest();
        }

        /// <inheritdoc/>
        public IVehiclePowerStateRequest CreateVehiclePowerStateRequest(IConnection connection)
        {
            return new Tea2VehiclePowerStateRequest(connection);
        }

        /// <summary>
        /// Creates fingerprint request
        /// </summary>
        /// <returns>Fingerprint request</returns>
        public IFingerprintRequest CreateFingerprintRequest()
        {
            return new FingerprintRequest();
        }

        /// <summary>
        /// Creates fingerprint request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>Fingerprint request</returns>
        public IFingerprintRequest CreateFingerprintRequest(IConnection connection)
        {
            return new FingerprintRequest(connection);
        }
    }
}
