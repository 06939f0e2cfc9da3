/*
 * Turns single ISO 14229 services into blocking calls for one server address on one connection.
 * Each public method first checks authorization. It then builds the task for that service with the
 * tester address taken from the connection, the fixed server address, physical addressing and
 * priority 0. It runs the task through a TaskDriver that carries the constructor's cancellation
 * token. On failure it rethrows the task's exception or a generic one, and on success it checks
 * and extracts the response data. The application layer and the tester address are looked up again
 * on every call and are never stored.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using LocalHandler = Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using System.Threading;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public class Iso14229Server : IIso14229Server
    {
        /// <summary>
        /// Passed unchanged to every task this class creates.
        /// </summary>
        private const int Priority = 0;
        private readonly IConnection connection;
        private readonly CancellationToken _cancellationToken;

        /// <summary>
        /// Looked up from the connection on every read, so a single service call can fetch it more
        /// than once, for example once when building the address info and once for the task.
        /// </summary>
        private ushort TesterAddress
        {
            get { return Tea2Plus.ConnectionToAddress<Tea2Plus.TesterAddress>.Instance.Get(connection); }
        }

        /// <summary>
        /// The broker result is cast directly, so an object of any other type fails with
        /// InvalidCastException before a task is created.
        /// </summary>
        private LocalHandler.DiagnosticServices GetAppLayer()
        {
            return (LocalHandler.DiagnosticServices)Tea2Plus.Tea2PlusContext.CommunicationBroker.GetIso14229(connection);
        }

        private readonly ushort serverAddress;

        /// <summary>
        /// Only ReportDtcByStatusMask uses this, because its task takes a request object instead of
        /// separate tester and server addresses.
        /// </summary>
        private AI GetAddressInfo()
        {
            return new AI(TesterAddress, serverAddress, TAType.Physical);
        }

        public Iso14229Server(IConnection connection, ushort serverAddress)
            : this(connection, serverAddress, CancellationToken.None)
        {
        }

        /// <summary>
        /// The token reaches every TaskDriver this instance creates, so cancelling it affects all
        /// later calls. The constructor runs the any-of authorization check, so a caller holding
        /// only ReadDataByIdentifier rights can create an instance but still fails the GetIso14229
        /// check in the other methods.
        /// </summary>
        public Iso14229Server(IConnection connection, ushort serverAddress, CancellationToken cancellationToken)
        {
            this.connection = connection;
            this.serverAddress = serverAddress;
            this._cancellationToken = cancellationToken;
            AuthorizeWithMultipleMethods();
        }

        /// <summary>
        /// Throws if none of the authorization methods are valid.
        /// Returns silently if one or more are valid.
        /// </summary>
        private static void AuthorizeWithMultipleMethods()
        {
            ApiAuthorizer.ValidateIfAnyMethodAuthorizationSucceeds(new List<MethodAuthorization>
            {
                MethodAuthorization.GetIso14229,
                MethodAuthorization.ReadDataByIdentifier
            });
        }

        public void ClearDiagnosticInformation(Dtc groupOfDtc)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            var task = new ClearDiagnosticInformationTask(GetAppLayer(), TesterAddress, serverAddress, TAType.Physical, groupOfDtc, Priority);

            // The using block disposes the driver whether the task succeeds, fails or throws.
            // State is read only after Execute returns. A failed task that stored an exception has
            // that exception rethrown. A failed task with no stored exception produces the generic
            // error from UnexpectedServiceFailure. Every service method below repeats this same
            // sequence.
            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("ClearDiagnosticInformation");
                }
            }
        }

        public void DiagnosticSessionControl(SessionType sessionType)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            IDiagnosticServices appLayer = GetAppLayer();
            var task = new DiagnosticSessionControlTask(appLayer, TesterAddress, serverAddress, TAType.Physical, false, sessionType, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("DiagnosticSessionControl");
                }
            }
        }

        public void EcuReset(ECUResetSubfunction subfunction)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            IDiagnosticServices appLayer = GetAppLayer();

            // The enum value is narrowed to a byte and sent as the reset subfunction.
            var task = new EcuResetTask(appLayer, TesterAddress, serverAddress,
                TAType.Physical, false, (byte)subfunction, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("ECUReset");
                }
            }
        }

        public byte[] InputOutputControlByIdentifier(ushort identifier, ControlAction controlAction, byte[] data)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            var appLayer = GetAppLayer();
            var task = new InputOutputControlTask(appLayer, TesterAddress, serverAddress, TAType.Physical,
                identifier, controlAction, data, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("InputOutputControlByIdentifier");
                }

                // A task that did not fail but left the control status record null still counts as
                // an error, so callers always get a non-null array.
                if (task.ControlStatusRecord == null)
                {
                    throw new Exception("No controlStatusRecord returned for InputOutputControlByIdentifier.");
                }

                return task.ControlStatusRecord;
            }
        }

        public byte[] ReadDataByIdentifier(ushort identifier)
        {
            // Unlike the other services, either of the two authorization methods is enough here.
            AuthorizeWithMultipleMethods();

            // Asks for exactly one identifier, so the response is expected to hold one DID
            // followed by its data.
            var task = new ReadDataByIdentifierTask(GetAppLayer(),
                TesterAddress, serverAddress, TAType.Physical, new List<UInt16> { identifier }, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("ReadDataByIdentifier");
                }

                var confirm = task.SinglePositiveConfirm;
                if (confirm == null)
                {
                    throw new Exception("No Confirm parameters for ReadDataByIdentifier.");
                }

                var dataRecords = confirm.DataRecord;
                if (dataRecords == null)
                {
                    throw new Exception("No data record for ReadDataByIdentifier.");
                }

                // The response must at least echo the two DID bytes. A shorter record is reported
                // as a DidDataException at offset 0.
                if (dataRecords.Length < 2)
                {
                    throw new DidDataException(identifier, dataRecords, 0, "No identifier in response when requesting", null);
                }

                // The first two bytes are read big-endian. For example, a record starting 0xF1,
                // 0x90 gives 0xF190, which must equal the requested identifier.
                var responsePid0 = (ushort)((dataRecords[0] << 8) | dataRecords[1]);

                if (responsePid0 != identifier)
                {
                    throw new DidDataException(identifier, dataRecords, 0, string.Format("Unexpected response DID {0} when requesting", responsePid0), null);
                }

                // Drops the echoed DID, so the record [0xF1, 0x90, 0x41, 0x42] returns [0x41,
                // 0x42]. A record holding only the DID returns an empty array.
                return dataRecords.Skip(2).ToArray();
            }
        }

        public ReadDTCInformation.DTCByStatusMaskConfirmParams ReportDtcByStatusMask(DtcStatusByte statusMask)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            var appLayer = GetAppLayer();
            var requestParams = new ReadDTCInformation.RequestDTCByStatusMask
            {
                AddressInfo = GetAddressInfo(),
                DTCStatusMask = statusMask
            };

            // ReadDtcTask keeps whatever confirm parameters arrive, without checking their type.
            var task = new ReadDtcTask(appLayer, requestParams, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("ReportDtcByStatusMask");
                }

                // The as cast gives null when the confirm is missing or of another type, and both
                // cases end in the same exception.
                return task.ConfirmParameters as ReadDTCInformation.DTCByStatusMaskConfirmParams ?? throw new Exception("No Confirm parameters for ReportDtcByStatusMask.");
            }
        }

        public byte[] RoutineControl(ushort identifier, RoutineControlType routineControlType, byte[] data)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            // This is the only task given MinimumStatusRecordLength 0. Unlike the other
            // byte-returning methods, the status record is returned with no null check.
            var task = new RoutineControlTask(GetAppLayer(), TesterAddress, serverAddress, TAType.Physical,
                routineControlType, identifier, data, Priority)
            {
                MinimumStatusRecordLength = 0
            };

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("RoutineControl");
                }

                return task.RoutineStatusRecord;
            }
        }

        public byte[] SecurityAccessRequestSeed(byte securityLevel)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            // A seed request passes securityLevel unchanged as the subfunction, together with an
            // empty key.
            var task = new SecurityAccessTask(GetAppLayer(), TesterAddress, serverAddress,
                TAType.Physical, securityLevel, new byte[] { }, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("SecurityAccess.RequestSeed");
                }

                // A non-failed task with no seed still counts as an error, so callers never
                // receive null.
                if (task.Seed == null)
                {
                    throw new Exception("No Seed returned for SecurityAccessRequestSeed.");
                }

                return task.Seed;
            }
        }

        public void SecurityAccessSendKey(byte securityLevel, byte[] key)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            // The key is sent with subfunction securityLevel + 1, so level 0x01 sends its key
            // under 0x02. The byte cast wraps, so 0xFF becomes 0x00.
            var task = new SecurityAccessTask(GetAppLayer(), TesterAddress, serverAddress,
                TAType.Physical, (byte)(securityLevel + 1), key, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("SecurityAccess.SendKey");
                }
            }
        }

        public void WriteDataByIdentifier(ushort identifier, byte[] data)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso14229);

            var task = new WriteDataByIdentifierTask(GetAppLayer(),
                TesterAddress, serverAddress, TAType.Physical, false, identifier, data, Priority);

            using (var taskDriver = new TaskDriver(task, _cancellationToken))
            {
                taskDriver.Execute();
                if (task.State == TaskState.Failed)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception;
                    }
                    throw UnexpectedServiceFailure("WriteDataByIdentifier");
                }
            }
        }

        /// <summary>
        /// Builds the exception without throwing it, so each caller throws it itself. For example,
        /// "ECUReset" gives "Unexpected failure for ECUReset.".
        /// </summary>
        private static Exception UnexpectedServiceFailure(string service)
        {
            return new Exception($"Unexpected failure for {service}.");
        }
    }
}
