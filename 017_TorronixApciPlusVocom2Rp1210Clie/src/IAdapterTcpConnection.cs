/*
 * Contract for opening a stream connection to an endpoint, optionally over SSL with certificate
 * validation.
 */
using System.Net.Security;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    internal interface IAdapterTcpConnection {

        IStreamConnection Connect(Endpoint endpoint, bool useSSl, RemoteCertificateValidationCallback validationCallback = null);
    }
}
