/*
 * Extra certificate status detail: a status message and an optional retry count.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler
{
    public interface IAdditionalInfo : IEquatable<IAdditionalInfo>
    {
        public string StatusMessage { get; }

        public int? Retries { get; }
    }
}
