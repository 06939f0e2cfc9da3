/*
 * Optional status details: a status message and a retry count. Both are nullable, so either may be
 * absent.
 */
using Dordera.ProdCom.Types.Infrastructure;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;

public class AdditionalInfo : ValueObjectBase<AdditionalInfo, IAdditionalInfo>, IAdditionalInfo
{
    public string? StatusMessage { get; set; }

    public int? Retries { get; set; }
}
