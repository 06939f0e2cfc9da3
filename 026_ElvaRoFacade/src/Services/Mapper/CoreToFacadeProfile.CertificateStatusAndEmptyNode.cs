using AutoMapper;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;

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
    /// Placeholder name for a node with no identity: 0.0.0, as the core's empty NodeName. It is
    /// static and shared, so any code that changes its properties changes it for every use.
    /// </summary>
    private static readonly NodeName EmptyNodeName =
        new() { Family = 0, Type = 0, Position = 0 };

    /// <summary>
    /// Identifier wrapping the placeholder name. It shares the same NodeName instance, so the two
    /// placeholders can never disagree.
    /// </summary>
    private static readonly Iso14229NodeIdentifier EmptyIso14229NodeIdentifier =
        new() { NodeName = EmptyNodeName };
}
