using AutoMapper;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Protocol;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using ElvaRo.Core.BattleProofLogs;
using ElvaRo.Core.Certificate_Handler;
using ElvaRo.Core.Cloud_Connector;
using ElvaRo.Core.CloudConnector;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.Loggers;
using ElvaRo.Core.PersonalIdent;
using ElvaRo.Core.Protocol;
using ElvaRo.Core.SastLogs;
using ElvaRo.Facade.Services.Sovd;
using ProdCom.Logging;
using DataIntegrityStatus = ProdCom.Logging.DataIntegrityStatus;
using EnableRemoteProgrammingResult = ElvaRo.Core.Protocol.EnableRemoteProgrammingResult;
using EraseMemoryResult = ElvaRo.Core.Protocol.EraseMemoryResult;
using ExceptionDetails = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.ExceptionDetails;
using ExecutionHistoryElement = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.ExecutionHistoryElement;
using ExecutionStatus = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.ExecutionStatus;
using GetSoftwareIdentificationDataResult = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.GetSoftwareIdentificationDataResult;
using ICloudConnectorResult = ElvaRo.Core.Cloud_Connector.ICloudConnectorResult;
using ICtsCertRequestDetails = ElvaRo.Core.Certificate_Handler.ICtsCertRequestDetails;
using ICtsCertRequestParameters = ElvaRo.Core.Certificate_Handler.ICtsCertRequestParameters;
using ICtsCertRequestResult = ElvaRo.Core.Certificate_Handler.ICtsCertRequestResult;
using ICtsCertRequestStatusData = ElvaRo.Core.Certificate_Handler.ICtsCertRequestStatusData;
using ICtsCertRequestStatusDataEcuResults = ElvaRo.Core.Certificate_Handler.ICtsCertRequestStatusDataEcuResults;
using ICtsCertRequestStatusParameters = ElvaRo.Core.Certificate_Handler.ICtsCertRequestStatusParameters;
using ICtsCertRequestStatusResult = ElvaRo.Core.Certificate_Handler.ICtsCertRequestStatusResult;
using ICtsCertStoreResult = ElvaRo.Core.Certificate_Handler.ICtsCertStoreResult;
using ICtsDiagnosticsNotificationResult = ElvaRo.Core.Certificate_Handler.ICtsDiagnosticsNotificationResult;
using ICtsFileDownloadResult = ElvaRo.Core.Certificate_Handler.ICtsFileDownloadResult;
using ICtsFileDownloadProgressResult = ElvaRo.Core.Certificate_Handler.ICtsFileDownloadProgressResult;
using GetTransferDataResult = ElvaRo.Core.Protocol.GetTransferDataResult;
using IRequestDownloadResult = ElvaRo.Core.Protocol.IRequestDownloadResult;
using ISecurityAccessResult = ElvaRo.Core.Protocol.ISecurityAccessResult;
using ISoftwareIdentificationDataResult = ElvaRo.Core.Protocol.ISoftwareIdentificationDataResult;
using ISovdAuthorizationResult = ElvaRo.Core.Protocol.ISovdAuthorizationResult;
using ISovdResetRoutineResult = ElvaRo.Core.Protocol.ISovdResetRoutineResult;
using ITransferDataResult = ElvaRo.Core.Protocol.ITransferDataResult;
using IUpdateListRequestStatusData = ElvaRo.Core.PersonalIdent.IUpdateListRequestStatusData;
using IUpdateListRequestStatusDataEcuResults = ElvaRo.Core.PersonalIdent.IUpdateListRequestStatusDataEcuResults;
using IUpdateListRequestStatusParameters = ElvaRo.Core.PersonalIdent.IUpdateListRequestStatusParameters;
using IUpdateListRequestStatusResult = ElvaRo.Core.PersonalIdent.IUpdateListRequestStatusResult;
using LogById = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.LogById;
using LogInformation = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.LogInformation;
using LogsByEcu = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.LogsByEcu;
using LogsOfLunoFile = ElvaRo.Core.Certificate_Handler.LogsOfLunoFile;
using PerformRoutineResult = ElvaRo.Core.Protocol.PerformRoutineResult;
using RequestCollaborationResult = ElvaRo.Core.PersonalIdent.RequestCollaborationResult;
using RequestDontesResult = ElvaRo.Core.PersonalIdent.RequestDontesResult;
using SastLogResults = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.SastLogResults;
using SastLogsEntry = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.SastLogsEntry;
using SastSubmitMultiSovdResult = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.SastSubmitMultiSovdResult;
using SendBattleProofLogsResult = ElvaRo.Core.BattleProofLogs.SendBattleProofLogsResult;
using SendLogEntriesResult = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.SendLogEntriesResult;
using Sha256Hash = ElvaRo.Core.Certificate_Handler.Sha256Hash;
using UpdateListRequestStatus = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.UpdateListRequestStatus;
using UpdateListRequestStatusData = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.UpdateListRequestStatusData;
using UpdateListRequestStatusDataEcuResult = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.UpdateListRequestStatusDataEcuResult;
using UpdateListRequestStatusParameters = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.UpdateListRequestStatusParameters;
using UploadToCtsCloudResult = ElvaRo.Core.Certificate_Handler.UploadToCtsCloudResult;
using WriteMemoryResult = ElvaRo.Core.Protocol.WriteMemoryResult;

namespace ElvaRo.Facade.Services.Mapper;

/// <summary>
/// Maps Core (and SDK) types (such as Core.Protocol.IMemoryBlock, ...) to Facade types.
/// </summary>
internal partial class CoreToFacadeProfile : Profile
{
    #region Certificate Status

    /// <summary>
    /// Returns null when the source or its CertStatusInfo is missing, so callers never get a status
    /// shell with no identity. A null Data list stays null rather than becoming empty, which lets
    /// callers tell "no details reported" apart from "zero controllers". Status text is parsed
    /// case-insensitively, so "valid" and "VALID" both match an enum member; text that matches no
    /// member leaves Status null instead of throwing, so one unknown value from a controller does
    /// not fail the whole report. Enum.TryParse also accepts numeric strings, so "1" becomes
    /// whatever member has that value. AdditionalStatusInfo is only created when a message or a
    /// retry count exists; with both null it stays null, so an empty info object is never returned.
    /// A message with no retries, or retries of 0 with no message, still produces the object.
    /// </summary>
    private static CertificateStatus? ConvertCertificateStatusResult(
        ElvaRo.Core.Interfaces.Results.ICertificateStatusResult? src) =>
        src?.CertStatusInfo is null
            ? null
            : new CertificateStatus
            {
                Id = src.CertStatusInfo.Id,
                Version = src.CertStatusInfo.Version,
                Data = src.CertStatusInfo.Data
                    ?.Select(d => new CertificateStatusDetails
                    {
                        Ecu = d.Ecu,
                        Tenant = d.Tenant,
                        CertificateType = d.CertificateType,
                        Status = Enum.TryParse<CertificateStatusEnum>(d.Status, true, out var status)
                            ? status
                            : null,
                        OperatingEnvironment = d.OperatingEnvironment,
                        AdditionalStatusInfo = d.StatusMessage != null || d.Retries != null
                            ? new AdditionalInfo
                            {
                                StatusMessage = d.StatusMessage,
                                Retries = d.Retries,
                            }
                            : null
                    })
                    .ToList()
            };

    #endregion Certificate Status

    /// <summary>
    /// Placeholder name for a node with no identity: family and position are Invalid, while Type is
    /// Ecu because NodeType is given no invalid value here. It is static and shared, so any code
    /// that changes its properties changes it for every use.
    /// </summary>
    private static readonly NodeName EmptyNodeName =
        new() { Family = NodeFamily.Invalid, Type = NodeType.Ecu, Position = NodePosition.Invalid };

    /// <summary>
    /// Identifier wrapping the placeholder name. It shares the same NodeName instance, so the two
    /// placeholders can never disagree.
    /// </summary>
    private static readonly Iso14229NodeIdentifier EmptyIso14229NodeIdentifier =
        new() { NodeName = EmptyNodeName };
}
