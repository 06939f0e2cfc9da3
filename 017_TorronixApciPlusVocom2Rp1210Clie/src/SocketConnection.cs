/*
 * Reads RP1210 messages from a plain TCP socket, passes each parsed message to a dispatcher, and
 * writes raw bytes back. Reading starts in the constructor as a chain of asynchronous receives:
 * each callback parses every complete message in the buffer, then issues the next receive.
 * socketLock guards the socket reference shared by the callback, IsConnected and Disconnect.
 * Disconnect nulls the reference and raises SocketDisconnected.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    using System;
    using System.Net.Sockets;
    using System.Threading;

    using Torronix.ApciPlus;
    using Torronix.ApciPlus.Utilities;

    internal class SocketConnection
    {
        private readonly IDebugLog log;
        /// <summary>
        /// Set to null by Disconnect; a receive callback that then finds null returns without
        /// reading.
        /// </summary>
        private ITcpSocket? socket;

        public event Action? SocketDisconnected;

        public SocketConnection(ITcpSocket socket, IMessageDispatcher dispatcher)
        : this(socket, dispatcher, NetFactory.Instance)
        {
        }

        private readonly System.Threading.Lock socketLock = new System.Threading.Lock();
        
        public SocketConnection(ITcpSocket socket, IMessageDispatcher dispatcher, INetFactory netFactory)
        {
            this.socket = socket;
            this.Dispatcher = dispatcher;
            this.log = netFactory.CreateLog("APCI-TCP");
            this.Running = true;
            // Receiving begins inside the constructor, so the dispatcher must be ready to accept
            // messages before construction finishes.
            this.StartRead();
        }
        
        
        
        public bool IsConnected 
        {
            get
            {
                using (this.socketLock.EnterScope())
                {
                    if (this.socket != null)
                    {
                        return this.socket.Connected;
                    }
                }
                return false;
            }
        }

        public IMessageDispatcher Dispatcher { get; private set; }

        private void StartRead()
        {
            ReceiveState<ITcpSocket> receiveState = new ReceiveState<ITcpSocket>(this.socket!);
            this.BeginReceive(receiveState);
        }

        private void BeginReceive(ReceiveState<ITcpSocket> receiveState)
        {
            ITcpSocket receiver = receiveState.Receiver;
            Buffer buffer = receiveState.GetReceiveBuffer();

            // Data is appended at the buffer's free index after bytes still held, so a message
            // split across reads is completed by the next receive.
            receiver.BeginReceive(
                buffer.Array,
                buffer.FreeIndex,
                buffer.FreeLength,
                this.ReceiveCallback,
                receiveState);
        }

        protected void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                int received = 0;

                ReceiveState<ITcpSocket> receiveState = (ReceiveState<ITcpSocket>)ar.AsyncState!;
                // EndReceive runs under the lock so that Disconnect cannot null the socket between
                // the null check and the call.
                using (this.socketLock.EnterScope())
                {
                    var conn = this.socket;
                    if (conn == null)
                    {
                        return;
                    }

                    received = conn.EndReceive(ar);
                }

                if (received > 0)
                {
                    receiveState.AccountForReadBytes(received);
                    this.log.Info($"Receive: {receiveState.Buffer}");
                    try
                    {
                        this.DispatchMessage(receiveState);
                    }
                    catch (Exception e)
                    {
                        // A parse error discards all buffered bytes, including any partial
                        // message, and receiving then continues.
                        receiveState.ClearBuffer();
                        this.log.Error($"Buffer Cleared due to:{e}");
                    }
                    this.BeginReceive(receiveState);
                }
                else
                {
                    // Zero bytes ends the receive chain: no further receive is issued, and the
                    // socket is disconnected only when it reports itself closed.
                    if (!socket!.Connected)
                    {
                        this.log.Info("Socket Closed at other end.");
                        this.Disconnect();
                    }
                    this.log.Error($"Got {received} bytes, but socket is still connected. Stopped Receiving.");
                    
                    //otherwise, no more data could be received!
                }
            }
            catch (ObjectDisposedException e)
            {
                // A disposed socket means it was already closed, so this is only logged and
                // Disconnect is not called again.
                this.log.Error(e.Message);
            }
            catch (Exception e)
            {
                this.log.Error(e.ToString());
                this.Disconnect();
            }
        }

        /// <summary>
        /// Parses messages back to back, for example 12 then 18 bytes out of 30 buffered, marking
        /// all 30 processed; a null parse means an incomplete message waits for more data.
        /// </summary>
        private void DispatchMessage(ReceiveState<ITcpSocket> receiveState)
        {
            Buffer buffer = receiveState.Buffer;
            int startIndex = buffer.DataIndex;
            int validDataLimit = buffer.FreeIndex;
            int msgStartIndex = startIndex;
            while (msgStartIndex < validDataLimit)
            {
                int unread = validDataLimit - msgStartIndex;
                
                Rp1210Message? msg = Rp1210Message.CreateMessageFromVocom2(buffer.Array, msgStartIndex, unread);
                if (null == msg)
                {
                    return;
                }

                if (msg is not UnknownMessage)
                {
                    // Unknown messages are consumed by length but never dispatched.
                    Dispatcher.PutReceivedMessge(msg);
                }

                var msgLength = msg.Length;
                receiveState.AccountForProcessedBytes(msgLength);
                msgStartIndex += msgLength;
            }
        }

        public bool Running { get; set; }

        public void Disconnect()
        {
            using (this.socketLock.EnterScope())
            {
                if (this.socket != null)
                {
                    // Shutdown is attempted only on a connected socket, while Close and the event
                    // happen for any non-null socket.
                    if (this.socket.Connected)
                    {
                        this.socket.ShutdownBoth();
                    }
                    this.socket.Close();
                    this.socket = null;
                    this.SocketDisconnected?.Invoke();
                }
            }
        }
        
        public bool SendData(byte[] data)
        {
            if (socket == null)
            {
                return false;
            }

            socket.Send(data);
            // Only the first 20 bytes are logged.
            log.Info($"Send   : {FormattedArray<byte>.Format("{0:X2}", " ", data, Math.Min(data.Length,20))}");
            return true;
        }
    }
}
