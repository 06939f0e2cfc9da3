/*
 * Abstraction over a UDP client with blocking and Begin/End receive; the remote endpoint comes
 * back through ref parameters.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public interface IUdpClient {
        int Send(byte[] dgram, int bytes, Endpoint endPoint);

        byte[] Receive(ref Endpoint remoteEndpoint);

        IAsyncResult BeginReceive(AsyncCallback callback, object state);

        byte[] EndReceive(IAsyncResult asyncResult, ref Endpoint endpoint);
    }
}
