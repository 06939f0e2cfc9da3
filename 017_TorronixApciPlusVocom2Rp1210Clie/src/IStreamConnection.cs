/*
 * Contract for an adapter stream connection. It exposes the message dispatcher, the connection
 * state, a Running flag callers may set, and an event raised when the stream drops. Authorization
 * runs as calls that return short status codes: an init exchange that yields a first auth request,
 * then a token response. A separate asynchronous path builds the auth request through a
 * caller-supplied builder and can be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.AuthService.Request;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    internal interface IStreamConnection {
        IMessageDispatcher Dispatcher { get; }

        bool IsConnected { get; }
        bool Running { get; set; }
        event Action StreamDisconnected;

        void Disconnect();

        short InitAuthorization(InitAuthSend initAuthMessage, out AuthReqMsg1 retMessage);

        short SendAuthResponse(AuthTokenSend authTokenSend);

        /// <summary>
        /// Send data
        /// </summary>
        /// <param name="data">Data format, first 4 bytes is the length, followed by data</param>
        /// <returns></returns>
        bool SendData(byte[] data);

        /// <summary>
        /// The builder delegate takes two strings and returns the bytes to send, so the HTTP
        /// framing is decided by the caller.
        /// </summary>
        Task<bool> SendAuthRequestAsync(string token, IPAddress ipAddress, Func<string, string, byte[]> httpMessageBuilder, CancellationToken cancellationToken = default(CancellationToken));
    }
}
