namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
{
    using System;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.Handlers.Common.RP1210;
    using Torronix.ApciPlus.Architecture;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Utilities;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.GenericRp1210;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Rp1210;

    /// <summary>
    /// Summary description for L_DataServer.
    /// </summary>
    internal class L_DataServer : Rp1210Handler, IDisposable, IL_Data, IBlockingIso11898
    {
        /// <summary>
        /// The traffic log.
        /// </summary>
        private readonly BothLogs trafficLog;

        /// <summary>
        /// The monitor.
        /// </summary>
        protected TimeMonitor monitor;

        /// <summary>
        /// The duration request.
        /// </summary>
        private const int DurationRequest = 0;

        /// <summary>
        /// The no of measurements.
        /// </summary>
        private const int NoOfMeasurements = 1;

        /// <summary>
        /// The enter request.
        /// </summary>
        private const int EnterRequest = 0;

        /// <summary>
        /// The leave request.
        /// </summary>
        private const int LeaveRequest = 1;

        /// <summary>
        /// The no of points.
        /// </summary>
        private const int NoOfPoints = 2;

        /// <summary>
        /// Defines how many messages can be in the buffer when trying to read all messages using one call to RP1210.
        /// </summary>
        /// <remarks>Min 16 messages</remarks>
        private const int readBufferSize = 300;


        /// <summary>
        /// Ensure arg not null.
        /// </summary>
        /// <param name="argName">The arg name.</param>
        /// <param name="arg">The arg.</param>
        /// <param name="log">The log.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        private static void ValidateArgNotNull(string argName, object arg, BothLogs log)
        {
            if (arg == null)
            {
                throw log.Fatal(new ArgumentNullException(argName));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="L_DataServer"/> class.
        /// </summary>
        /// <param name="rp1210ConnectionInfo">The RP1210 connection info.</param>
        /// <param name="adapter">The adapter.</param>
        /// <param name="log">The log.</param>
        /// <exception cref="System.ArgumentNullException">
        /// rp1210ConnectionInfo
        /// or
        /// adapter
        /// or
        /// rp1210ConnectionInfo.Carrier
        /// </exception>
        public L_DataServer(IConnectionInfo rp1210ConnectionInfo, IAdapter adapter, BothLogs log)
            : base(rp1210ConnectionInfo, adapter, DatalinkLayerHandler.AllowReadThreadsToStart, log)
        {
            // validate argument
            ValidateArgNotNull("rp1210ConnectionInfo", rp1210ConnectionInfo, log);
            // Validation runs after the base constructor, so the base class has already received
            // these arguments before a null is rejected here.
            ValidateArgNotNull("adapter", adapter, log);
            // The carrier must implement IRp1210Connection; a carrier of another type is reported
            // as null, the same as a missing one, because the as-cast yields null.
            ValidateArgNotNull("rp1210ConnectionInfo.Carrier", rp1210ConnectionInfo.Carrier as IRp1210Connection, log);

            // setup traffic logging
            trafficLog = CreateLog(rp1210ConnectionInfo.Connection);

            // this is to avoid worstcase sleep for failed SendMessage that are otherwise delayed by multiple of this
            TxQueueFullMaxSleepTimeMs = 1000; // 1 second

            // Two clock points (enter and leave) and one measurement slot, which holds the
            // duration of a request.
            monitor = new TimeMonitor(NoOfPoints, NoOfMeasurements, "Datalink layer (CAN)");
            monitor.SetName(DurationRequest, "DL: L_Data.Request");

            // Registration happens before the receive thread starts, so the manager already knows
            // this handler when the first frame is read.
            Rp1210Manager.Register(rp1210ConnectionInfo.Carrier as IRp1210Connection, adapter, this);

            // create a thread for async receive
            StartReceiveThread();
        }

        /// <summary>
        /// Creates the log.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        private static BothLogs CreateLog(Connection connection)
        {
            return new BothLogs(new DoubleLog(ApplicationLog.GetTea2PlusCanCommunicationLoggerName(connection)));
        }

        /// <summary>
        /// Handles the message.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="retVal">The ret val.</param>
        protected override void HandleMessage(byte[] data, int retVal)
        {
            // The adapter's read return value is passed on as the frame size; it is cast to short
            // before RxMsg checks its length.
            RxMsg l_Data = new RxMsg(data, (short)retVal, this.isEchoOn, this.timestampweight);
            this.LogRxTraffic(l_Data);
            // Invalid frames are not reported. Only those that carry an error message are stored
            // as a read failure, so a zero-size read is silently dropped.
            if (l_Data.IsValid)
            {
                this.ReportIndication(l_Data);
            }
            else if (l_Data.ErrorMessage != null)
            {
                var rp1210Exception = new Rp1210Exception(Rp1210Function.ReadMessage, this.adapter, l_Data.ErrorMessage);
                // Each new error replaces the previous read failure rather than adding to a list.
                this.readFailure = new ReadFailure(rp1210Exception);
            }
        }

        /// <summary>
        /// Handles the message asynchronous complete.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="msg">The message.</param>
        protected override void SendMessageAsyncComplete(RequestResult result, Rp1210TxMsg msg)
        {
            // Only TxMsg instances are queued by this class, so the cast is expected to succeed.
            // Any other Rp1210TxMsg would make txMsg null and fail on the next line.
            var txMsg = msg as TxMsg;

            // The confirmation is logged first, then raised, so the log order matches what
            // subscribers see.
            trafficLog.Traffic(new Iso11898MessageReceive(DatalinkLayerHandler.Primitive.Confirm, txMsg.Identifier, result.TransferStatus).ToString());
            this.Confirm?.Invoke(txMsg.Identifier, result.TransferStatus, result.Exception);
        }

        /// <summary>
        /// Handles the receive error.
        /// </summary>
        /// <param name="exception">The exception.</param>
        protected override void HandleReceiveError(Exception exception)
        {
            // ignore read exception
        }

        #region IDispose members
        public void Dispose()
        {
            // The receive thread is stopped first, so no HandleMessage call can run while the
            // connection is released and rp1210Info is cleared.
            this.StopReceiveThread();

            var releaseBlockingCalls = Rp1210Connection as IReleaseBlockingCalls;
            if (releaseBlockingCalls != null)
            {
                // This wakes any caller still blocked inside the connection, so disposal does not
                // wait for them.
                releaseBlockingCalls.Release();
            }

            // After Dispose, IsConnected dereferences this null field.
            this.rp1210Info = null;
            Rp1210Manager.Unregister(this);
        }
        #endregion

        #region IL_Data interface members
        /// <summary>
        /// Retrieve state of connection.
        /// </summary>
        /// <returns>true if connected, otherwise false</returns>
        public bool IsConnected
        {
            get { return this.rp1210Info.IsConnected; }
        }

        /// <summary>
        /// A message has been indication by CAN layer
        /// </summary>
        public event L_Data.IndicationDelegate Indication;

        /// <summary>
        /// Confirmation for a sent CAN request
        /// </summary>
        public event L_Data.ConfirmDelegate Confirm;

        /// <summary>
        /// Validates the request args.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="dlc">The DLC.</param>
        /// <param name="data">The data.</param>
        /// <param name="log">The log.</param>
        private static void ValidateRequestArgs(Identifier identifier, byte dlc, byte[] data, BothLogs log)
        {
            if (data == null)
            {
                throw log.Fatal(new ArgumentNullException("data"));
            }

            // Classic CAN carries at most 8 data bytes.
            if (dlc > 8)
            {
                throw log.Fatal(new ArgumentOutOfRangeException("dlc", dlc, "Must not be greater than 8."));
            }

            // The DLC may be smaller than the buffer; only the first dlc bytes are sent.
            if (dlc > data.Length)
            {
                throw log.Fatal(new ArgumentOutOfRangeException("dlc", dlc, "Must not be greater than size of data."));
            }
        }

        /// <summary>
        /// CAN layer should send a specified CAN PDU Async
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="dlc"></param>
        /// <param name="data"></param>
        public void Request(Identifier identifier, byte dlc, byte[] data)
        {
            using (log.privateLog.Method("Request"))
            {
                ValidateRequestArgs(identifier, dlc, data, log);

                trafficLog.Traffic(new Iso11898MessageSend(identifier, dlc, data).ToString());

                // The entry point is clocked when the base monitor is on, but the leave point and
                // the duration are added only when this monitor is on. The two flags can disagree.
                if (baseMonitor.IsOn)
                {
                    monitor.Clock(DurationRequest);
                }

                TxMsg msg = new TxMsg(identifier, dlc, data);

                // Returns as soon as the frame is queued. The outcome arrives later through
                // SendMessageAsyncComplete and the Confirm event.
                SendMessageAsync(msg);

                if (monitor.IsOn)
                {
                    // NoOfMeasurements has the same value as LeaveRequest (1), so this clocks the
                    // leave point.
                    monitor.Clock(NoOfMeasurements);
                    // The duration recorded is the leave time minus the enter time.
                    monitor.Add(DurationRequest, EnterRequest, LeaveRequest);
                }
            }
        }

        /// <summary>
        /// CAN layer should send a specified CAN PDU synchronously and return if it was sent or not
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="dlc"></param>
        /// <param name="data"></param>
        /// <returns>RequestResult</returns> 
        public RequestResult RequestConfirm(Identifier identifier, byte dlc, byte[] data)
        {
            return this.RequestConfirm(identifier, dlc, data, this.blockOnSend);
        }

        /// <summary>
        /// CAN layer should send a specified CAN PDU synchronously and return if it was sent or not
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="dlc"></param>
        /// <param name="data"></param>
        /// <returns>RequestResult</returns> 
        public RequestResult BlockingRequestConfirm(Identifier identifier, byte dlc, byte[] data)
        {
            // A blockOnSend value of 1 forces a blocking send, whatever the instance default is.
            return this.RequestConfirm(identifier, dlc, data, 1);
        }

        private RequestResult RequestConfirm(Identifier identifier, byte dlc, byte[] data, short blockOnSend)
        {
            using (log.privateLog.Method("RequestConfirm"))
            {

                ValidateRequestArgs(identifier, dlc, data, log);

                trafficLog.Traffic(new Iso11898MessageSend(identifier, dlc, data).ToString());

                if (monitor.IsOn)
                {
                    monitor.Clock(DurationRequest);
                }

                var msg = new TxMsg(identifier, dlc, data);

                // The send is synchronous, so the confirmation is logged and raised on the
                // caller's thread before the method returns.
                RequestResult ret = this.SendMessage(msg, blockOnSend);
                trafficLog.Traffic(new Iso11898MessageReceive(DatalinkLayerHandler.Primitive.Confirm, msg.Identifier, ret.TransferStatus).ToString());
                // Subscribers receive the caller's identifier. The log line uses msg.Identifier,
                // which holds the same value.
                Confirm?.Invoke(identifier, ret.TransferStatus, ret.Exception);

                if (monitor.IsOn)
                {
                    monitor.Clock(NoOfMeasurements);
                    monitor.Add(DurationRequest, EnterRequest, LeaveRequest);
                }

                return ret;
            }
        }

        /// <summary>
        /// Monitor time spent in layer
        /// Statistics kept with the class instance, so must be perpetuated externally.
        /// </summary>
        public override TimeMonitor Monitor
        {
            // The combined monitor is built on each read; statistics live in the two instance
            // monitors.
            get { return this.baseMonitor + monitor; }
        }

        /// <summary>
        /// Logs the rx traffic.
        /// </summary>
        /// <param name="rxMsg">The rx message.</param>
        protected void LogRxTraffic(RxMsg rxMsg)
        {
            if (rxMsg != null)
            {
                this.trafficLog.Traffic(new Iso11898MessageReceive(DatalinkLayerHandler.Primitive.Indication, rxMsg.Identifier, rxMsg.Dlc, rxMsg.Data, rxMsg.TimeStamp).ToString());
            }
        }

        /// <summary>
        /// Logs the tx traffic.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="type">The type.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">type</exception>
        protected void LogTxTraffic(TxMsg msg, DatalinkLayerHandler.Primitive type)
        {
            switch (type)
            {
                // Confirmations are logged where they are raised, so nothing is written here.
                case DatalinkLayerHandler.Primitive.Confirm:
                    break;
                case DatalinkLayerHandler.Primitive.Request:
                    this.trafficLog.Traffic(new Iso11898MessageSend(msg.Identifier, msg.Dlc, msg.Data).ToString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Gets the read buffer.
        /// </summary>
        /// <returns></returns>
        protected override byte[] GetReadBuffer()
        {
            // A new buffer is allocated for every read call. The size is in bytes, while the
            // constant's doc speaks of messages.
            return new byte[readBufferSize];
        }

        /// <summary>
        /// Reports the indication.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        protected void ReportIndication(RxMsg msg)
        {
            this.Indication?.Invoke(msg.Identifier, msg.Dlc, msg.Data, msg.TimeStamp);
        }

        /// <summary>
        /// Representation of an ISO11898 message that can be sent over an ISO11898 communication bus.
        /// </summary>
        /// <remarks>ID, DLC and data</remarks>
        public class Iso11898MessageSend
        {
            /// <summary>
            /// The Primitive
            /// </summary>
            public readonly DatalinkLayerHandler.Primitive Primitive;

            /// <summary>
            /// The Identifier
            /// </summary>
            public readonly Identifier Identifier;

            /// <summary>
            /// The DLC
            /// </summary>
            public readonly byte Dlc;

            /// <summary>
            /// The Data
            /// </summary>
            private readonly byte[] data;

            /// <summary>
            /// Only set by the identifier-and-status constructor. ToString never prints it.
            /// </summary>
            public readonly TransferStatus TransferStatus;

            /// <summary>
            /// Initializes a new instance of the <see cref="Iso11898MessageSend"/> class.
            /// </summary>
            /// <param name="identifier">The identifier.</param>
            /// <param name="dlc">The DLC.</param>
            /// <param name="data">The data.</param>
            public Iso11898MessageSend(Identifier identifier, byte dlc, byte[] data)
            {
                this.Identifier = identifier;
                this.Dlc = dlc;
                this.data = data;
            }

            public Iso11898MessageSend(Identifier identifier, TransferStatus transferStatus)
            {
                this.Identifier = identifier;
                this.TransferStatus = transferStatus;
            }

            /// <summary>
            /// Formats the identifier.
            /// </summary>
            /// <returns></returns>
            private string FormatIdentifier()
            {
                // The format is chosen by a static flag shared by all instances and all threads.
                return IsHexFormat ? Identifier.ToString("x") : Identifier.ToString("D");
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                string str = "";
                str += "REQ ";
                str += FormatIdentifier();
                str += " ";
                // The data is printed as passed in. If dlc is less than data.Length, the extra
                // bytes appear in the log too.
                str += ByteArrayStringFormatter.ByteArrayToFormattedString(this.data, IsHexFormat, false);

                return str;
            }

            public static bool IsHexFormat = true;
        }

        /// <summary>
        /// Representation of an ISO11898 message that can be received over an ISO11898 communication bus.
        /// </summary>
        /// <remarks>ID, DLC, data and time stamp</remarks>
        public class Iso11898MessageReceive
        {
            /// <summary>
            /// The Primitive
            /// </summary>
            public readonly DatalinkLayerHandler.Primitive Primitive;

            /// <summary>
            /// The Identifier
            /// </summary>
            public readonly Identifier Identifier;

            /// <summary>
            /// The DLC
            /// </summary>
            public readonly byte Dlc;

            /// <summary>
            /// The Data
            /// </summary>
            private readonly byte[] data;

            /// <summary>
            /// The timestamp
            /// </summary>
            private uint timestamp;

            /// <summary>
            /// The useTimestamp
            /// </summary>
            private bool useTimestamp;

            public readonly TransferStatus TransferStatus;

            /// <summary>
            /// Initializes a new instance of the <see cref="Iso11898MessageReceive"/> class.
            /// </summary>
            /// <param name="primitive">The primitive.</param>
            /// <param name="identifier">The identifier.</param>
            /// <param name="dlc">The DLC.</param>
            /// <param name="data">The data.</param>
            /// <param name="timestamp">The timestamp.</param>
            /// <param name="useTimestamp">The use timestamp.</param>
            private Iso11898MessageReceive(DatalinkLayerHandler.Primitive primitive, Identifier identifier, byte dlc, byte[] data, uint timestamp, bool useTimestamp)
            {
                this.Primitive = primitive;
                this.Identifier = identifier;
                this.Dlc = dlc;
                this.data = data;
                this.timestamp = timestamp;
                this.useTimestamp = useTimestamp;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Iso11898MessageReceive"/> class.
            /// </summary>
            /// <param name="primitive">The primitive.</param>
            /// <param name="identifier">The identifier.</param>
            /// <param name="dlc">The DLC.</param>
            /// <param name="data">The data.</param>
            /// <param name="timestamp">The timestamp.</param>
            public Iso11898MessageReceive(DatalinkLayerHandler.Primitive primitive, Identifier identifier, byte dlc, byte[] data, uint timestamp) : this(primitive, identifier, dlc, data, timestamp, true)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Iso11898MessageReceive"/> class.
            /// </summary>
            /// <param name="primitive">The primitive.</param>
            /// <param name="identifier">The identifier.</param>
            /// <param name="dlc">The DLC.</param>
            /// <param name="data">The data.</param>
            public Iso11898MessageReceive(DatalinkLayerHandler.Primitive primitive, Identifier identifier, byte dlc, byte[] data) : this(primitive, identifier, dlc, data, 0, false)
            {
            }

            public Iso11898MessageReceive(DatalinkLayerHandler.Primitive primitive, Identifier identifier, TransferStatus transferStatus, uint timestamp) : this(primitive, identifier, 0, null, timestamp, true)
            {
                this.TransferStatus = transferStatus;
            }

            public Iso11898MessageReceive(DatalinkLayerHandler.Primitive primitive, Identifier identifier, TransferStatus transferStatus) : this(primitive, identifier, 0, null, 0, false)
            {
                this.TransferStatus = transferStatus;
            }


            /// <summary>
            /// Formats the identifier.
            /// </summary>
            /// <returns></returns>
            private string FormatIdentifier()
            {
                return IsHexFormat ? Identifier.ToString("x") : Identifier.ToString("D");
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                string str = "";

                if (useTimestamp)
                {
                    // The timestamp is printed as the raw value with an "ms" suffix. No scaling is
                    // applied here.
                    str = "[" + timestamp.ToString() + " ms] ";
                }

                if (this.Primitive == DatalinkLayerHandler.Primitive.Indication)
                {
                    str += "IND ";
                    str += FormatIdentifier();
                    str += " ";
                    str += ByteArrayStringFormatter.ByteArrayToFormattedString(this.data, IsHexFormat, false);
                }
                else if (this.Primitive == DatalinkLayerHandler.Primitive.Confirm)
                {
                    str += "CFM ";
                    str += FormatIdentifier();
                    str += " ";
                    // Other primitives fall through both branches and produce only the timestamp
                    // prefix, or an empty string.
                    str += TransferStatus.ToString();
                }
                return str;
            }

            /// <summary>
            /// This flag is separate from the one in Iso11898MessageSend, so send and receive log
            /// lines can use different formats.
            /// </summary>
            public static bool IsHexFormat = true;
        }
        #endregion
    }
}
