/*
 * Sends and receives ISO 15765 network-layer messages over an RP1210 adapter and raises the USData
 * confirm, indication and first-frame events. Request builds a TxMessage, records a pending
 * request for its AI and sends it, either on another thread or inline. The receive thread from the
 * base class hands each frame to HandleMessage, which parses an RxMsg and routes it to the
 * matching event. The pending-request map links each send to its confirm: ReportConfirm raises
 * Confirm only when it removed an entry for that AI. Receive errors mark every pending request as
 * failed, and a one-shot timer confirms each one as an error once it is older than
 * PendingTimeoutMs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Handlers.Common.RP1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;
using AI = Torronix.ApciPlus.Utilities.AI;
using Math = System.Math;
using MessageType = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.MessageType;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
	internal class FrameHandler : Rp1210Handler, IDisposable, IUSData, IUSDataFF
	{
		private static readonly BothLogs frameHandlerLog = new BothLogs(new DoubleLog(typeof(FrameHandler)));
		/// <summary>
		/// Age in milliseconds after which a pending request may be replaced by a new request for
		/// the same AI, and after which a failed request is confirmed as an error.
		/// </summary>
		public uint PendingTimeoutMs { get; set; } = DefaultPendingTimeoutMs;
		private readonly BothLogs trafficLog;
		private const uint DefaultPendingTimeoutMs = 500;
		/// <summary>
		/// Created on the first check that finds failed requests not yet old enough; it is used
		/// one-shot and rearmed on each check.
		/// </summary>
		private Timer pendingRequestsTimer;
		private readonly Lock pendingRequests_lock = new Lock();
		private PendingRequestQueue pendingRequests = new PendingRequestQueue();
		internal ExecutionControl executionControl = new ExecutionControl();

		internal FrameHandler(IConnectionInfo rp1210Info, IAdapter adapter) : this(rp1210Info, adapter, Iso15765Settings.Default)
		{
		}

		/// <summary>
		/// Registration and starting the receive thread come last, after trafficLog and Settings
		/// are set, because HandleMessage uses both for every received frame.
		/// </summary>
		internal FrameHandler(IConnectionInfo rp1210Info, IAdapter adapter, IIso15765Settings settings) : base(rp1210Info, adapter, AllowReadThreadsToStart, frameHandlerLog)
		{
			Check.NotNull.Require(frameHandlerLog, adapter, "adapter");
			Check.NotNull.Require(frameHandlerLog, rp1210Info, "rp1210Info");
			// Carrier is cast to IRp1210Connection for the Rp1210Manager registration below.
			Check.NotNull.Require(frameHandlerLog, rp1210Info.Carrier, "rp1210Info.Carrier");
			trafficLog = CreateLog(rp1210Info.Connection);
			PendingTimeoutMs = DefaultPendingTimeoutMs;
			Settings = settings;
			Rp1210Manager.Register(rp1210Info.Carrier as IRp1210Connection, adapter, this);
			StartReceiveThread();
		}

		BothLogs CreateLog(Connection connection)
		{
			_loggerName = Torronix.ApciPlus.Logging.ApplicationLog.GetTea2PlusCommunicationLoggerName(connection);
			return new BothLogs(new DoubleLog(_loggerName));
		}

		/// <summary>
		/// Header bytes ahead of the payload in a received frame, matching RxMsg's layout: 4
		/// timestamp, 1 status, 1 CAN type, 4 CAN id and 1 address extension, plus 1 echo flag when
		/// echo is on.
		/// </summary>
		public override short? MinMsgLength => (short)(11 + (isEchoOn ? 1 : 0));

		/// <summary>
		/// Allows 4095 payload bytes after the header, e.g. 11 + 4095 = 4106 with echo off and 4107
		/// with echo on.
		/// </summary>
		public override short? MaxMsgLength => (short) (MinMsgLength + 4095);

		internal IIso15765Settings Settings { get; }

		/// <summary>
		/// Stops receiving first, then drops the per-connection logger and the Rp1210Manager
		/// registration made in the constructor.
		/// </summary>
		public void Dispose()
		{
			StopReceiveThread();
			trafficLog.privateLog.Remove(_loggerName);
			Rp1210Manager.Unregister(this);
		}

		/// <summary>
		/// Timer callback; exceptions are logged and swallowed because an exception escaping a
		/// timer callback reaches no caller.
		/// </summary>
		private void CheckPendingRequests(object state)
		{
			try
			{
				ConfirmTimedOutPendingRequests();
			}
			catch (Exception ex)
			{
				log.privateLog.Error(ex);
			}
		}

		/// <summary>
		/// Only requests that carry an exception, set by HandleReceiveError, are considered, so a
		/// request without one is never timed out here. Failed requests older than PendingTimeoutMs
		/// get an error confirm. If some failed requests are still too young, the timer is rearmed
		/// for max(PendingTimeoutMs / 5, 25) ms, e.g. 100 ms for the default 500; otherwise it is
		/// stopped.
		/// </summary>
		private void ConfirmTimedOutPendingRequests()
		{
			IList<PendingRequest> timedOutRequests = new List<PendingRequest>();
			using (pendingRequests_lock.EnterScope())
			{
				int failedCount = 0;
				var now = DateTime.Now;
				// Iterates over a snapshot of the values.
				foreach (PendingRequest pendingRequest in new ReadOnlyCollection<PendingRequest>(pendingRequests.Values.ToList()))
				{
					TimeSpan timeSpan = now - pendingRequest.RequestTime;
					if (pendingRequest.Exception != null)
					{
						failedCount++;
						if ((uint)timeSpan.TotalMilliseconds > PendingTimeoutMs)
						{
							timedOutRequests.Add(pendingRequest);
						}
					}
				}
				if (failedCount > timedOutRequests.Count)
				{
					Timer timer;
					if ((timer = pendingRequestsTimer) == null)
					{
						timer = (pendingRequestsTimer = new Timer(CheckPendingRequests));
					}
					timer.Change(Math.Max(PendingTimeoutMs / 5u, 25u), Timeout.Infinite);
				}
				else
				{
					pendingRequestsTimer?.Change(Timeout.Infinite, Timeout.Infinite);
				}
			}
			// Confirms are raised after the lock is released, so subscriber callbacks run without
			// holding it.
			foreach (PendingRequest timedOutRequest in timedOutRequests)
			{
				ReportConfirm(timedOutRequest.MessageType, timedOutRequest.AI, Result.Error, 0u, timedOutRequest.Exception);
			}
		}

		/// <summary>
		/// The TxMessage is built first, so an AI that cannot be mapped to a CAN id throws to the
		/// caller and leaves no pending entry. The entry is added before sending so that a quick
		/// Confirm frame from the receive thread, or the failure path in SendMessageAsyncComplete,
		/// finds it; ReportConfirm drops confirms that have no entry.
		/// </summary>
		public void Request(MessageType messageType, AI ai, byte[] messageData, uint length)
		{
			using (frameHandlerLog.privateLog.Method("Request"))
			{
				trafficLog.Traffic(new Iso157652MessageSend(ai, messageData));
				TxMessage txMessage = new TxMessage(messageType, ai, messageData, length, Settings.NetworkLayerSettings.AddressConverter);
				AddPendingRequest(messageType, ai);
				if (IsBlockOnSend)
				{
					frameHandlerLog.privateLog.Trace("Using blocking send (separate thread)");
					SendMessageAsync(txMessage);
				}
				else
				{
					frameHandlerLog.privateLog.Trace("Using non-blocking send (this thread)");
					// Inline send, followed by the completion check that turns an incomplete
					// transfer into an error confirm.
					RequestResult result = SendMessage(txMessage);
					SendMessageAsyncComplete(result, txMessage);
				}
			}
		}

		/// <summary>
		/// An entry already held for the AI is replaced only once it is older than
		/// PendingTimeoutMs; a younger one fails the assertion. Any exception in this block becomes
		/// an error confirm for the AI, which also removes the entry pending under it.
		/// </summary>
		private void AddPendingRequest(MessageType messageType, AI ai)
		{
			using (pendingRequests_lock.EnterScope())
			{
				try
				{
					if (!pendingRequests.Add(messageType, ai))
					{
						if ((uint)(DateTime.Now - pendingRequests[ai].RequestTime).TotalMilliseconds > PendingTimeoutMs)
						{
							pendingRequests.Remove(ai);
							pendingRequests.Add(messageType, ai);
						}
						else
						{
							Check.Assert(frameHandlerLog, false, "Request with AI {0} already pending.", ai);
						}
					}
				}
				catch (Exception exception)
				{
					ReportConfirm(messageType, ai, Result.Error, 0u, exception);
				}
			}
		}

		/// <summary>
		/// Raises Confirm only if a pending request for the AI was removed, so each request is
		/// confirmed at most once and confirms with no matching request are dropped.
		/// </summary>
		internal void ReportConfirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
		{
			if (pendingRequests.Remove(ai))
			{
				usDataConfirm?.Invoke(messageType, ai, result, timestamp, exception);
			}
		}

		internal void ReportIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
		{
			usDataIndication?.Invoke(messageType, ai, messageData, length, result, timestamp);
		}

		internal void ReportFFIndication(MessageType messageType, AI ai, uint length, uint timestamp)
		{
			usDataFfIndication?.Invoke(messageType, ai, length, timestamp);
		}

		public override Torronix.ApciPlus.Utilities.TimeMonitor Monitor => baseMonitor;

		private event USDataFF.IndicationDelegate usDataFfIndication;
		event USDataFF.IndicationDelegate IUSDataFF.Indication
		{
			add
			{
				usDataFfIndication += value;
			}
			remove
			{
				usDataFfIndication -= value;
			}
		}
	
		private event USData.IndicationDelegate usDataIndication;
		private event USData.ConfirmDelegate usDataConfirm;
		internal long messageCounter;
		private String _loggerName;
		event USData.IndicationDelegate IUSData.Indication
		{
			add
			{
				usDataIndication += value;
			}
			remove
			{
				usDataIndication -= value;
			}
		}

		/// <summary>
		/// Subscribe with a callback that will be invoked when the confirm
		/// operation to a static data request has completed.
		/// </summary>
		/// <param name="value">Callback method</param>
		event USData.ConfirmDelegate IUSData.Confirm
		{
			add
			{
				usDataConfirm += value;
			}
			remove
			{
				usDataConfirm -= value;
			}
		}

		/// <summary>
		/// Static, so every FrameHandler shares it; it starts in the set state and is passed to the
		/// base class.
		/// </summary>
		public static ManualResetEvent AllowReadThreadsToStart = new ManualResetEvent(true);
		/// <summary>
		/// Room for the largest frame: MaxMsgLength with echo on is 4107 bytes.
		/// </summary>
		private const int bufferSize = 4110;
		
		protected override byte[] GetReadBuffer()
		{
			return new byte[bufferSize];
		}

		/// <summary>
		/// Marks every pending request as failed, then runs the timeout check at once. That check
		/// confirms the failed requests already past PendingTimeoutMs and arms the timer for the
		/// rest.
		/// </summary>
		protected override void HandleReceiveError(Exception exception)
		{
			using (pendingRequests_lock.EnterScope())
			{
				pendingRequests.SetException(exception);
			}
			ConfirmTimedOutPendingRequests();
		}

		protected override void HandleMessage(byte[] data, int size)
		{
			// Counts every received frame, invalid ones included.
			messageCounter++;
			// Each frame waits at the shared execution-control gate for as long as EnterAndWait
			// blocks before it is parsed.
			executionControl.EnterAndWait();
			executionControl.Leave();

			RxMsg rxMsg = new RxMsg(data, (short)size, isEchoOn, timestampweight, Settings.NetworkLayerSettings.AddressConverter);

			if (!rxMsg.IsValid)
			{
				log.Trace("Invalid message: {0}", rxMsg.ToString());
				log.Trace("The invalid message based on: {0}, length: {1}", BitConverter.ToString(data), size);
				return;
			}

			// In every branch the type is RemoteDiagnostics when the AI uses an address extension,
			// otherwise Diagnostics.
			switch (rxMsg.IndicationStatus)
			{
				case Iso15765IndicationStatus.ActualMessage:
					trafficLog.Traffic(
						new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.Indication, rxMsg.AI,
							rxMsg.Data, (uint)rxMsg.Data.Length, rxMsg.TimeStamp).ToString());
					ReportIndication(rxMsg.AI.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics, rxMsg.AI,
						rxMsg.Data,
						(ushort)rxMsg.Data.Length, Result.Ok, rxMsg.TimeStamp);
					break;

				case Iso15765IndicationStatus.RxErrorIndication:
					trafficLog.Traffic(
						new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.RxErrorIndication, rxMsg.AI,
							rxMsg.Result.Value, rxMsg.TimeStamp).ToString());
					// RxMsg leaves Data null for this status, so the indication carries length 0
					// along with the error result.
					ReportIndication(rxMsg.AI.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics, rxMsg.AI,
						rxMsg.Data,
						0, rxMsg.Result.Value, rxMsg.TimeStamp);
					break;

				case Iso15765IndicationStatus.Confirm:
					trafficLog.Traffic(
						new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.Confirm, rxMsg.AI,
							rxMsg.Result.Value, rxMsg.TimeStamp).ToString());
					// Reaches subscribers only if a request for this AI is still pending.
					ReportConfirm(rxMsg.AI.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics, rxMsg.AI,
						rxMsg.Result.Value, rxMsg.TimeStamp, null);
					break;

				case Iso15765IndicationStatus.FirstFrame:
					trafficLog.Traffic(
						new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.FFIndication, rxMsg.AI,
							rxMsg.TimeStamp).ToString());
					ReportFFIndication(rxMsg.AI.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics, rxMsg.AI,
						rxMsg.FFLength.Value
						,
						rxMsg.TimeStamp);
					break;
				default:
					// A status outside the four handled ones throws on the receive thread.
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Only an incomplete transfer is reported here, as an error confirm with the send
		/// exception; a completed send waits for the Confirm frame that HandleMessage receives.
		/// </summary>
		protected override void SendMessageAsyncComplete(RequestResult result, Rp1210TxMsg msg)
		{
			Check.NotNull.Require(log, msg, "msg");
			Check.Require(log, msg is TxMessage, "msg", "msg is not of type TxMessage");
			if (result.TransferStatus == TransferStatus.NotComplete)
			{
				TxMessage txMessage = msg as TxMessage;
				ReportConfirm(txMessage.MessageType, txMessage.Ai, Result.Error, 0u, result.Exception);
			}
		}
	}

	/// <summary>
	/// Pending requests are looked up by AI. AddPendingRequest treats a false Add as a request for
	/// that AI already pending.
	/// </summary>
	internal class PendingRequestQueue : ConcurrentDictionary<object, PendingRequest>
	{
		public bool Add(MessageType messageType, AI ai)
		{
			return this.Add(new PendingRequest(messageType, ai));
		}

		/// <summary>
		/// Returns false when no request is pending for the AI.
		/// </summary>
		public bool Remove(AI ai)
		{
			PendingRequest pendingRequest = this.GetValueOrDefault(ai);
			return pendingRequest != null && this.Remove(pendingRequest);
		}

		public void SetException(Exception exception)
		{
			// Works on a snapshot so that concurrent changes to the dictionary do not affect the
			// loop.
			foreach (PendingRequest item in new ReadOnlyCollection<PendingRequest>(Values.ToList()))
			{
				item.SetException(exception);
			}
		}
	}
	/// <summary>
	/// RequestTime is stamped in local time at construction and drives both the
	/// replace-after-timeout rule and the failed-request timeout.
	/// </summary>
	internal class PendingRequest : IKeyable
	{
		public MessageType MessageType { get; }

		public AI AI { get; }

		public DateTime RequestTime { get; }

		public Exception Exception { get; private set; }

		public PendingRequest(MessageType messageType, AI ai)
		{
			MessageType = messageType;
			AI = ai;
			RequestTime = DateTime.Now;
		}

		public void SetException(Exception exception)
		{
			Exception = exception;
		}

		/// <summary>
		/// The key is the AI, so two requests for the same AI collide in the queue.
		/// </summary>
		public object Key => AI;
	}
}
