/*
 * Enters and leaves Tea2Plus sessions, either for a whole connection or for one node on it, each
 * inside a retry loop. Each attempt maps the domain connection, and the node id where given, to
 * library types, looks up that connection's session coordinator in the library's static session
 * manager and calls it; success ends the loop. Failures are logged as errors with an exception
 * report and never rethrown, so each method returns normally whether or not an attempt succeeded.
 */
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;
using Connection = Torronix.ApciPlus.Communication.Connection;

namespace ElvaRo.ApciPlusWrapper.Services
{
    /// <inheritdoc />
    internal class Tea2PlusExtendedSessionService : ITea2PlusExtendedSessionService
    {
        private readonly IMapperService mapperService;
        private readonly ILogger logService;

        /// <inheritdoc />
        public Tea2PlusExtendedSessionService(
            IMapperService mapperService,
            [FromKeyedServices("apciInfo")] ILogger logService
            )
        {
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
            this.mapperService = mapperService;
            this.logService = logService;
        }

        /// <inheritdoc />
        public void LeaveNodeSession(Domain.IConnection connection, Domain.INodeId nodeId, ushort numberOfAttempts = 1)
        {            
            // The do-while makes at least one attempt even when numberOfAttempts is 0; with 3,
            // attempts 0, 1 and 2 are logged, and after a third failure attempts is 3 and the loop
            // ends.
            ushort attempts = 0;
            do
            {                
                try
                {
                    // The post-increment logs the zero-based attempt index, then counts that
                    // attempt.
                    logService.Information("Attempt to leave node session: {0}", attempts++);

                    // The null check sits inside the try, so a null connection is logged and
                    // retried like any other failure.
                    ArgumentNullException.ThrowIfNull(connection, nameof(connection));
                    Connection connectionDestination = mapperService.Map<Connection>(connection);
                    var nodeIdDestination = mapperService.Map<Torronix.ApciPlus.Architecture.Entities.INodeId>(nodeId);
                    Tea2PlusContext.SessionManager.SessionCoordinators[connectionDestination].NodeSessions[nodeIdDestination].Leave();
                    // The loop ends only once Leave returns; an exception from mapping, the lookup
                    // or Leave leads to another attempt.
                    break;
                }
                catch (Exception ex)
                {
                    logService.Error(ex, ex.CreateReport());
                }
            }
            while ((attempts < numberOfAttempts));             
        }

        /// <inheritdoc />
        public void EnterNodeSession(Domain.IConnection connection, Domain.INodeId nodeId, ushort numberOfAttempts = 1)
        {
            ushort attempts = 0;
            do
            {
                try
                {
                    logService.Information("Attempt to enter node session: {0}", attempts++);

                    ArgumentNullException.ThrowIfNull(connection, nameof(connection));
                    Connection connectionDestination = mapperService.Map<Connection>(connection);
                    var nodeIdDestination = mapperService.Map<Torronix.ApciPlus.Architecture.Entities.INodeId>(nodeId);
                    // Same retry pattern as LeaveNodeSession, with Enter on the node's session.
                    Tea2PlusContext.SessionManager.SessionCoordinators[connectionDestination].NodeSessions[nodeIdDestination].Enter();
                    break;
                }
                catch (Exception ex)
                {
                    logService.Error(ex, ex.CreateReport());
                }
            }
            while (attempts < numberOfAttempts);            
        }

        /// <inheritdoc />
        public void LeaveSession(Domain.IConnection connection, ushort numberOfAttempts = 1)
        {
            ushort attempts = 0;
            
            do
            {
                try
                {
                    logService.Information("Attempt to leave session: {0}", attempts++);

                    ArgumentNullException.ThrowIfNull(connection, nameof(connection));
                    Connection connectionDestination = mapperService.Map<Connection>(connection);
                    // Leaves the session for the whole connection; no node id is involved.
                    Tea2PlusContext.SessionManager.SessionCoordinators[connectionDestination].LeaveFunctionally();
                    break;
                }
                catch (Exception ex)
                {
                    logService.Error(ex, ex.CreateReport());
                }
            }
            while (attempts < numberOfAttempts);
        }

        /// <inheritdoc />
        public void EnterSession(Domain.IConnection connection, ushort numberOfAttempts = 1, bool disableDtcSetting = false, bool disableBroadcast = false)
        {
            ushort attempts = 0;
            do
            {
                try
                {
                    logService.Information("Attempt to enter session: {0}", attempts++);

                    ArgumentNullException.ThrowIfNull(connection, nameof(connection));
                    Connection connectionDestination = mapperService.Map<Connection>(connection);
                    var sessionCoordinator = Tea2PlusContext.SessionManager.SessionCoordinators[connectionDestination];
                    // The optional steps run only after EnterFunctionally succeeds, DTC setting
                    // first and then broadcast; if either throws, the next attempt starts again
                    // with EnterFunctionally.
                    sessionCoordinator.EnterFunctionally();
                    if (disableDtcSetting)
                    {
                        sessionCoordinator.DisableDtcSetting();
                    }
                    if (disableBroadcast)
                    {
                        sessionCoordinator.DisableBroadcast();
                    }
                    break;
                }
                catch (Exception ex)
                {
                    logService.Error(ex, ex.CreateReport());
                } 
            }
            while (attempts < numberOfAttempts);
        }                
    }
}
