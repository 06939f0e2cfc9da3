using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ISO 14229 (UDS) services of one application layer, each built on first use.
    /// </summary>
    public interface IIso14229
    {
        /// <summary>
        /// The service object for a request service identifier.
        /// </summary>
        IServiceBase this[ServiceIdentifier si] { get; }

        IDiagnosticSessionControl DiagnosticSessionControl { get; }

        IEcuReset EcuReset { get; }

        /// <summary>
        /// Returns the service for this pair of request and response identifiers, made on first use;
        /// isExisting tells whether it was made before.
        /// </summary>
        IGenericService CreateGenericService(byte ServiceIdentifier, byte responseServiceIdentifier, out bool isExisting);

        IReadDataByIdentifier ReadDataByIdentifier { get; }

        IRequestDownload RequestDownload { get; }

        IRequestFileTransfer RequestFileTransfer { get; }

        ITransferData TransferData { get; }

        IRequestTransferExit RequestTransferExit { get; }

        IReadDTCInformation ReadDTCInformation { get; }

        IClearDiagnosticInformation ClearDiagnosticInformation { get; }

        ILinkControl LinkControl { get; }

        ISecurityAccess SecurityAccess { get; }

        IRoutineControl RoutineControl { get; }

        ITesterPresent TesterPresent { get; }

        IReadMemoryByAddress ReadMemoryByAddress { get; }

        IWriteMemoryByAddress WriteMemoryByAddress { get; }

        IWriteDataByIdentifier WriteDataByIdentifier { get; }

        IControlDTCSetting ControlDTCSetting { get; }

        ICommunicationControl CommunicationControl { get; }

        IReadDataByPeriodicIdentifier ReadDataByPeriodicIdentifier { get; }

        IDynamicallyDefineDataIdentifier DynamicallyDefineDataIdentifier { get; }

        IInputOutputControlByIdentifier InputOutputControlByIdentifier { get; }
    }
}
