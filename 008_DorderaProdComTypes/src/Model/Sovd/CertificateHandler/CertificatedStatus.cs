/*
 * Certificate status for an id and a version, with a list of detail entries in Data. Each detail
 * names an ECU, tenant, certificate type and operating environment, plus an optional status and
 * extra status info read through AdditionalInfoConverter.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;

public class CertificateStatus: ValueObjectBase<CertificateStatus, ICertificateStatus>, ICertificateStatus
{
    public string Id { get; set; } = default!;
    public string Version { get; set; } = default!;
    [JsonProperty(ItemConverterType = typeof(CertificateStatusDetailsConverter))]
    public IReadOnlyList<ICertificateStatusDetails> Data { get; set; } = default!;
}

public class CertificateStatusDetails : ValueObjectBase<CertificateStatusDetails, ICertificateStatusDetails>, ICertificateStatusDetails
{
    public string Ecu { get; set; } = default!;
    public string Tenant { get; set; } = default!;
    public string CertificateType { get; set; } = default!;
    /// <summary>
    /// A nullable enum initialized with default!, so it starts null rather than taking the enum's
    /// first member.
    /// </summary>
    public CertificateStatusEnum? Status { get; set; } = default!;
    public string OperatingEnvironment { get; set; } = default!;
    [JsonConverter(typeof(AdditionalInfoConverter))]
    public IAdditionalInfo AdditionalStatusInfo { get; set; } = default!;
}
