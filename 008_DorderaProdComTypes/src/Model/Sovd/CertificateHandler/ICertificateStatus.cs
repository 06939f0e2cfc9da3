/*
 * Certificate status response: an id, a version string and a list of per-ECU status details.
 */
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler
{
    public interface ICertificateStatus : IEquatable<ICertificateStatus>
    {
        public string Id { get; }

        public string Version { get; }

        public IReadOnlyList<ICertificateStatusDetails> Data { get; }
    }
}
