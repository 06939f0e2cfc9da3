/*
 * Abstraction over a TCP socket, covering connect, shutdown, close, blocking send and the
 * Begin/End asynchronous receive pair.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public interface ITcpSocket {
        bool Connected { get; }
        void Connect(Endpoint endpoint);
        Endpoint Endpoint { get; }

        void ShutdownBoth();
        void Close();
        IAsyncResult BeginReceive(byte[] buffer, int offset, int size, AsyncCallback callback, Object state);
        int EndReceive(IAsyncResult asyncResult);
        int Send(byte[] data);
    }
}
