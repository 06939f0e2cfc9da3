/*
 * Maps a service identifier to the matching service object exposed by an IIso14229. Request
 * identifiers that have a case return their service. Five request identifiers are refused as
 * unsupported. Every response identifier, including the negative response, is refused with a
 * separate message. Any value with no case label ends in ArgumentOutOfRangeException.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    internal static class ServiceIndexer
    {
        /// <summary>
        /// services is dereferenced only in the mapped cases. A null argument throws
        /// NullReferenceException there, while refused identifiers throw their own exceptions
        /// first.
        /// </summary>
        public static IServiceBase Get(IIso14229 services, ServiceIdentifier si)
        {
            // The switch has no default branch. Any identifier without a case label falls through
            // to the final throw.
            switch (si)
            {
                // A service added to IIso14229 needs a case here. Without one, its identifier
                // reaches ArgumentOutOfRangeException instead of being returned.
                case ServiceIdentifier.DiagnosticSessionControl:
                    return services.DiagnosticSessionControl;
                case ServiceIdentifier.ECUReset:
                    return services.EcuReset;
                case ServiceIdentifier.SecurityAccess:
                    return services.SecurityAccess;
                case ServiceIdentifier.CommunicationControl:
                    return services.CommunicationControl;
                case ServiceIdentifier.TesterPresent:
                    return services.TesterPresent;
                case ServiceIdentifier.ControlDTCSetting:
                    return services.ControlDTCSetting;
                case ServiceIdentifier.LinkControl:
                    return services.LinkControl;
                case ServiceIdentifier.ReadDataByIdentifier:
                    return services.ReadDataByIdentifier;
                case ServiceIdentifier.ReadMemoryByAddress:
                    return services.ReadMemoryByAddress;
                case ServiceIdentifier.ReadDataByPeriodicIdentifier:
                    return services.ReadDataByPeriodicIdentifier;
                case ServiceIdentifier.DynamicallyDefineDataIdentifier:
                    return services.DynamicallyDefineDataIdentifier;
                case ServiceIdentifier.WriteDataByIdentifier:
                    return services.WriteDataByIdentifier;
                case ServiceIdentifier.WriteMemoryByAddress:
                    return services.WriteMemoryByAddress;
                case ServiceIdentifier.ClearDiagnosticInformation:
                    return services.ClearDiagnosticInformation;
                case ServiceIdentifier.ReadDTCInformation:
                    return services.ReadDTCInformation;
                case ServiceIdentifier.InputOutputControlByIdentifier:
                    return services.InputOutputControlByIdentifier;
                case ServiceIdentifier.RoutineControl:
                    return services.RoutineControl;
                case ServiceIdentifier.RequestDownload:
                    return services.RequestDownload;
                case ServiceIdentifier.RequestFileTransfer:
                    return services.RequestFileTransfer;
                case ServiceIdentifier.TransferData:
                    return services.TransferData;
                case ServiceIdentifier.RequestTransferExit:
                    return services.RequestTransferExit;
                // These are request identifiers that this switch knows but does not map. Each is
                // refused with its enum name in the message, such as "SI=RequestUpload is
                // currently not supported.".
                case ServiceIdentifier.ReadScalingDataByIdentifier:
                case ServiceIdentifier.RequestUpload:
                case ServiceIdentifier.AccessTimingParameter:
                case ServiceIdentifier.SecuredDataTransmission:
                case ServiceIdentifier.ResponseOnEvent:
                    throw new NotSupportedException(string.Format("SI={0} is currently not supported.", si));
                // Response identifiers get a separate message, so a caller who passed a response
                // instead of a request can tell the two errors apart.
                case ServiceIdentifier.DiagnosticSessionControlResponse:
                case ServiceIdentifier.ECUResetResponse:
                case ServiceIdentifier.ClearDiagnosticInformationResponse:
                case ServiceIdentifier.ReadDTCInformationResponse:
                case ServiceIdentifier.ReadDataByIdentifierResponse:
                case ServiceIdentifier.ReadMemoryByAddressResponse:
                case ServiceIdentifier.ReadScalingDataByIdentifierResponse:
                case ServiceIdentifier.SecurityAccessResponse:
                case ServiceIdentifier.CommunicationControlResponse:
                case ServiceIdentifier.ReadDataByPeriodicIdentifierResponse:
                case ServiceIdentifier.DynamicallyDefineDataIdentifierResponse:
                case ServiceIdentifier.WriteDataByIdentifierResponse:
                case ServiceIdentifier.InputOutputControlByIdentifierResponse:
                case ServiceIdentifier.RoutineControlResponse:
                case ServiceIdentifier.RequestDownloadResponse:
                case ServiceIdentifier.RequestUploadResponse:
                case ServiceIdentifier.TransferDataResponse:
                case ServiceIdentifier.RequestTransferExitResponse:
                case ServiceIdentifier.RequestFileTransferResponse:
                case ServiceIdentifier.WriteMemoryByAddressResponse:
                case ServiceIdentifier.TesterPresentResponse:
                case ServiceIdentifier.NegativeResponseserviceIdentifier:
                case ServiceIdentifier.AccessTimingParameterResponse:
                case ServiceIdentifier.SecuredDataTransmissionResponse:
                case ServiceIdentifier.ControlDTCSettingResponse:
                case ServiceIdentifier.ResponseOnEventResponse:
                case ServiceIdentifier.LinkControlResponse:
                    throw new NotSupportedException(string.Format("SI={0} is a response. Responses are not supported.", si));
            }

            // Reached only by values that match no case label, such as an integer cast to
            // ServiceIdentifier that names no member. "si" is passed as the parameter name.
            throw new ArgumentOutOfRangeException("si");
        }
    }
}
