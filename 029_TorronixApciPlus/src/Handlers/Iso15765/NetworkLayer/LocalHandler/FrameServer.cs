/*
 * Runs an ISO 15765-2 network layer on top of a CAN data-link layer. Incoming CAN frames arrive
 * through L_DataIndication, which builds a Reception per addressing (AI) in the receive queue and
 * queues any flow-control frame it owes into the PDU queue. Outgoing messages become Transmission
 * objects in the transmit queue. A scheduler over that queue feeds a background transmit thread,
 * which sends queued frames through PduTransmitter when their timing allows. Completion is
 * signalled either through the Confirm event or by interrupting the thread waiting in
 * RequestConfirm. Dispose stops the thread before it wakes waiters and detaches from the data-link
 * layer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
	/// <summary>
	/// Reassembly and segmentation state is shared between three threads: the data-link callback,
	/// reception timeout callbacks and the transmit thread. The receive queue is therefore always
	/// touched under _lock_m_receiveQueue.
	/// </summary>
	internal class FrameServer : IDisposable, Communication.Iso15765.NetworkLayer.IUSData
	{
		private readonly BothLogs trafficLog;
		private readonly Iso15765NetworkLayerSettings settings;
		/// <summary>
		/// Interval names 0-8 are set in the constructor. Clock slots 8-12 are stamped by the
		/// flow-control path and the transmit loop.
		/// </summary>
		public TimeMonitor m_monitor;
		private readonly Lock _lock_m_receiveQueue = new Lock();
		/// <summary>
		/// Starts true only when the data-link layer's L_Data offers the blocking API. The
		/// AdaptiveBlockingSends setter enforces the same rule.
		/// </summary>
		private bool adaptiveBlockingSends;
		public FirstFrameServer m_firstFrameServer;
		public ParameterServer m_parameterServer;
		private ILogicalLinkControlServices m_dataLinkLayer;
		private Scheduler<Transmission> m_transmitScheduler;
		private readonly ConcurrentDictionary<object, Reception> m_receiveQueue;
		private readonly ConcurrentDictionary<object, Transmission> m_transmitQueue;
		/// <summary>
		/// Holds both the flow-control frames queued by the receive path and the frames produced by
		/// transmissions. The transmit loop can replace it with a reordered copy, so it is not
		/// readonly.
		/// </summary>
		private ConcurrentQueue<N_PDU> m_pduQueue;
		private Thread m_transmitThread;
		private bool m_runTransmitThread;
		/// <summary>
		/// Idle sleep of the transmit loop in milliseconds, taken when neither the PDU queue nor
		/// the scheduler yields work.
		/// </summary>
		private int WaitTimeout = 100;
		/// <summary>
		/// Upper bound in milliseconds that Dispose waits for the transmit thread to leave its
		/// loop.
		/// </summary>
		private const int ThreadCloseTimeout = 10000;
		/// <summary>
		/// Volatile because Request and RequestConfirm read it on caller threads while Dispose sets
		/// it.
		/// </summary>
		private volatile bool m_disposing;
		private PduTransmitter m_pduTransmitter;
		private ServerConfiguration m_configuration;
		private ServerTiming m_timing;
		private ServerStatistics m_statistics;
		private ServerFlowControl m_flowControl;
		internal ManualResetEvent testWaitAfterSendPDU = new ManualResetEvent(true);

		/// <summary>
		/// All collaborators and queues are created before subscribing to L_Data.Indication. A
		/// frame can arrive on the data-link thread as soon as the handler is attached.
		/// </summary>
		public FrameServer(ILogicalLinkControlServices dataLinkLayer, Communication.Iso15765.IIso15765Settings settings)
		{
			m_monitor = new TimeMonitor(13, 9, "Network layer (15765-2)");
			m_monitor.SetName(0, "NW: SF send");
			m_monitor.SetName(1, "NW: FF send");
			m_monitor.SetName(2, "NW: CF send");
			m_monitor.SetName(3, "NW: FC send");
			m_monitor.SetName(4, "NW: FF done until CF start");
			m_monitor.SetName(5, "NW: CF done until CF start");
			m_monitor.SetName(6, "NW: FF done until FC start");
			m_monitor.SetName(7, "NW: Before Send");
			m_monitor.SetName(8, "NW: After Send");

			trafficLog = CreateLog(dataLinkLayer);
			this.settings = settings.NetworkLayerSettings;

			m_dataLinkLayer = dataLinkLayer;

			m_firstFrameServer = new FirstFrameServer();
			m_parameterServer = new ParameterServer(this);

			m_flowControl = new ServerFlowControl();
			m_configuration = new ServerConfiguration();
			m_timing = new ServerTiming();
			m_statistics = new ServerStatistics();

			m_receiveQueue = new ConcurrentDictionary<object, Reception>();
			m_transmitQueue = new ConcurrentDictionary<object, Transmission>();
			m_transmitScheduler = new Scheduler<Transmission>(m_transmitQueue);

			m_pduQueue = new ConcurrentQueue<N_PDU>();
			m_pduTransmitter = new PduTransmitter(dataLinkLayer);

			m_dataLinkLayer.L_Data.Indication += L_DataIndication;
			adaptiveBlockingSends = dataLinkLayer.L_Data is IBlockingIso11898;

			StartTransmitThread();
		}

		/// <summary>
		/// Uses the fixed name "15765-2" unless the data-link layer is a DatalinkLayerHandler. In
		/// that case the logger name is derived from its connection.
		/// </summary>
		private static BothLogs CreateLog(ILogicalLinkControlServices dataLinkLayer)
		{
			string logName = "15765-2";
			if (dataLinkLayer is DatalinkLayerHandler rp)
			{
				logName = ApplicationLog.GetTea2PlusCommunicationLoggerName(rp.ConnectionInfo.Connection);
			}

			return new BothLogs(new DoubleLog(logName));
		}

		/// <summary>
		/// Forwards to the data-link layer when it implements IReadErrorable, otherwise reports no
		/// error as null.
		/// </summary>
		public Exception GetReadError(uint timeIntervalMs)
		{
			if (m_dataLinkLayer is IReadErrorable dataLinkLayerError)
			{
				return dataLinkLayerError.GetReadError(timeIntervalMs);
			}

			return null;
		}

		/// <summary>
		/// The flag is set first so new requests are refused, then the transmit thread is stopped.
		/// Only after that are threads still sleeping in RequestConfirm interrupted, so they return
		/// with whatever Result their transmission holds. The values are copied to a list before
		/// iterating.
		/// </summary>
		public void Dispose()
		{
			m_disposing = true;
			StopTransmitThread();

			foreach (Transmission transmission in new ReadOnlyCollection<Transmission>(m_transmitQueue.Values.ToList()))
			{
				if (transmission.BlockedThread != null)
				{
					if (transmission.BlockedThread.IsAlive)
					{
						transmission.BlockedThread.Interrupt();
					}
				}
			}

			if (m_dataLinkLayer.L_Data != null)
			{
				m_dataLinkLayer.L_Data.Indication -= L_DataIndication;
			}
			m_dataLinkLayer = null;

			if (m_firstFrameServer != null)
			{
				m_firstFrameServer.Dispose();
				m_firstFrameServer = null;
			}
			if (m_parameterServer != null)
			{
				m_parameterServer.Dispose();
				m_parameterServer = null;
			}
		}


		public event USData.IndicationDelegate Indication;
		public event USData.ConfirmDelegate Confirm;

		public bool AdaptiveBlockingSends
		{
			get => adaptiveBlockingSends;
			// Switching off is always allowed. Switching on requires L_Data to implement
			// IBlockingIso11898, otherwise a logged ArgumentException is thrown.
			set
			{
				if (value && !(m_dataLinkLayer.L_Data is IBlockingIso11898))
				{
					throw NetworkLayerHandler.log.privateLog.Error(new ArgumentException("Blocking API not supported by datalink layer handler.", nameof(value)));
				}
				adaptiveBlockingSends = value;
			}
		}

		/// <summary>
		/// Non-blocking send. The outcome is later reported through the Confirm event by
		/// HandleTransmissionDone, because no BlockedThread is set.
		/// </summary>
		public void Request(MessageType messageType, AI n_ai, byte[] messageData, uint length)
		{
			if (m_disposing)
			{
				throw new Exception("Cannot execute Request. Disposing resources.");
			}

			using (NetworkLayerHandler.log.privateLog.Method())
			{
				trafficLog.Traffic(new Iso157652MessageSend(n_ai, messageData));

				uint m_M_As;
				uint m_M_Bs;
				uint m_N_CsTarget;
				// Timing and configuration values are copied under their own locks, so each
				// Transmission starts with one consistent set even if they are changed
				// concurrently.
				using (m_timing.SyncObject.EnterScope())
				{
					m_M_As = m_timing.AsTimeout;
					m_M_Bs = m_timing.BsTimeout;
					m_N_CsTarget = m_timing.CsTarget;
				}

				uint m_WF_max;
				bool paddingEnabled;
				using (m_configuration.SyncObject.EnterScope())
				{
					m_WF_max = m_configuration.WftMax;
					paddingEnabled = (m_configuration.SendHandling & CanFrameHandling.Padding) != 0;
				}

				Transmission transmission = new Transmission(
					new N_SDU(messageType, n_ai, messageData, length, paddingEnabled, settings.AddressConverter),
					m_M_As, m_M_Bs, m_N_CsTarget, m_WF_max, m_transmitScheduler);

				if (!transmission.IsValid)
				{
					NetworkLayerHandler.log.privateLog.State("Invalid transmission");
					// The cancelled transmission is still added to the transmit queue below.
					transmission.Cancel(Result.Error);
				}

				// If the transmit queue refuses the transmission, the request fails with an
				// exception.
				if (!m_transmitQueue.Add(transmission))
				{
					throw new Exception("Failed to add transmission");
				}
			}
		}

		/// <summary>
		/// Blocking send. The caller's thread sleeps until HandleTransmissionDone or Dispose
		/// interrupts it, then the transmission's Result is logged and returned. An invalid
		/// transmission is cancelled with Result.Error and returned at once without being queued.
		/// </summary>
		public Result RequestConfirm(MessageType messageType, AI n_ai, byte[] messageData, uint length)
		{
			if (m_disposing)
			{
				throw new Exception("Cannot execute RequestConfirm. Disposing resources.");
			}
			using (NetworkLayerHandler.log.privateLog.Method())
			{
				trafficLog.Traffic(new Iso157652MessageSend(n_ai, messageData));

				uint m_M_As;
				uint m_M_Bs;
				uint m_N_CsTarget;
				using (m_timing.SyncObject.EnterScope())
				{
					m_M_As = m_timing.AsTimeout;
					m_M_Bs = m_timing.BsTimeout;
					m_N_CsTarget = m_timing.CsTarget;
				}

				uint m_WF_max;
				bool paddingEnabled;
				using (m_configuration.SyncObject.EnterScope())
				{
					m_WF_max = m_configuration.WftMax;
					paddingEnabled = (m_configuration.SendHandling & CanFrameHandling.Padding) != 0;
				}

				Transmission transmission = new Transmission(
					new N_SDU(messageType, n_ai, messageData, length, paddingEnabled, settings.AddressConverter),
					m_M_As, m_M_Bs, m_N_CsTarget, m_WF_max, m_transmitScheduler);

				if (!transmission.IsValid)
				{
					NetworkLayerHandler.log.privateLog.State("Invalid transmission");
					transmission.Cancel(Result.Error);
				}
				else
				{
					// Must be set before the transmission is queued. HandleTransmissionDone
					// chooses between interrupting this thread and raising Confirm by checking
					// BlockedThread. An interrupt that arrives before Sleep starts is kept by the
					// runtime and ends the sleep immediately.
					transmission.BlockedThread = Thread.CurrentThread;
					if (!(m_transmitQueue.Add(transmission)))
					{
						throw new Exception("Failed to add transmission");
					}

					try
					{
						Thread.Sleep(Timeout.Infinite);
					}
					catch (ThreadInterruptedException)
					{
					}
				}

				trafficLog.Traffic(new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.Confirm, n_ai, transmission.Result).ToString());
				return transmission.Result;
			}
		}

		/// <summary>
		/// True while a Reception exists for this AI, i.e. between its first frame and completion,
		/// abort or timeout.
		/// </summary>
		public bool ReceptionOngoing(AI ai)
		{
			using (_lock_m_receiveQueue.EnterScope())
			{
				return m_receiveQueue.GetValueOrDefault(ai) != null;
			}
		}

		public bool IsConnected
		{
			get
			{
				return m_dataLinkLayer.IsConnected;
			}
		}

		private void Invoke(MessageType messageType, AI n_ai, byte[] messageData, uint length, Result result, uint timeStamp)
		{
			Indication?.Invoke(messageType, n_ai, messageData, length, result, timeStamp);
		}

		/// <summary>
		/// The whole handler runs under the receive-queue lock. This serializes it with
		/// ReceptionTimeout and with the transmit thread's flow-control lookups.
		/// </summary>
		private void L_DataIndication(Identifier identifier, byte dlc, byte[] data, uint timeStamp)
		{
			using (_lock_m_receiveQueue.EnterScope())
			{
				Duplex duplex;
				bool stripPadding;
				bool expectPadding;
				using (m_configuration.SyncObject.EnterScope())
				{
					duplex = Configuration.Duplex;
					// stripPadding is true when the Optimization flag is clear in ReceiveHandling.
					// For example, a frame with dlc 5 is then dropped below before parsing.
					stripPadding = (m_configuration.ReceiveHandling & CanFrameHandling.Optimization) == 0;
					expectPadding = (m_configuration.SendHandling & CanFrameHandling.Padding) == CanFrameHandling.Padding;
				}

				if (stripPadding && dlc < 8)
				{
					NetworkLayerHandler.log.privateLog.State("Incoming frame not padded when padding expected.");
					return;
				}

				N_PDU newFrame = N_PDUFactory.Create(identifier, dlc, data, timeStamp, settings.AddressConverter);
				// The factory returns null for frames it cannot parse as a network-layer PDU;
				// these are ignored.
				if (newFrame == null)
				{
					NetworkLayerHandler.log.privateLog.State("Could not create network layer PDU!");
					return;
				}

				Reception reception = null;
				// Our transmissions are keyed by the AI we send with, so incoming flow control for
				// them carries the swapped AI. Likewise, the flow control we send for a reception
				// uses the swapped AI of its frames.
				AI reverseAi = newFrame.AI.Swap();

				uint n_Ar;
				uint n_Br;
				uint n_Cr;
				using (m_timing.SyncObject.EnterScope())
				{
					n_Ar = m_timing.ArTimeout;
					n_Br = m_timing.BrTarget;
					n_Cr = m_timing.CrTimeout;
				}

				// Flow-control frames never start a reception; they are only routed to the
				// matching transmission. In half duplex they are ignored while a reception from
				// the same AI is ongoing.
				if (newFrame.N_PCItype == N_PCItype.FlowControl)
				{
					m_monitor.Clock(8);
					m_monitor.Add(6, 3, 8);
					if (duplex == Duplex.Full || m_receiveQueue.GetValueOrDefault(newFrame.AI) == null)
					{
						if (m_flowControl.AllowFlowControl(false, reverseAi))
						{
							Transmission t = m_transmitQueue.GetValueOrDefault(reverseAi);
							if (t != null)
							{
								t.IndicationTiming((FlowControlFrame)newFrame);
								t.HandleFlowControl((FlowControlFrame)newFrame);
							}
						}
					}
					return;
				}

				// In half duplex, data frames from a peer we are currently transmitting to are
				// dropped.
				if (duplex == Duplex.Half && m_transmitQueue.GetValueOrDefault(reverseAi) != null)
				{
					return;
				}

				switch (newFrame.N_PCItype)
				{
					case N_PCItype.SingleFrame:
						// A single frame needs no flow control or timers, so only the padding
						// rules and address converter are passed.
						reception = new Reception(stripPadding, expectPadding, settings.AddressConverter);
						if (!HandleNewReception(reception, newFrame, timeStamp))
						{
							return;
						}

						break;
					case N_PCItype.FirstFrame:
						// A first frame opens a timed reception, using the parameters registered
						// for the reverse AI, the N_Ar/N_Br/N_Cr snapshot and ReceptionTimeout as
						// its timeout callback.
						if (m_flowControl.AllowFlowControl(true, newFrame.AI))
						{
							reception = new Reception(
								m_parameterServer.GetParameters(reverseAi),
								n_Ar, n_Br, n_Cr, ReceptionTimeout,
								stripPadding, expectPadding, settings.AddressConverter);
							if (!HandleNewReception(reception, newFrame, timeStamp))
							{
								return;
							}
						}

						break;
					case N_PCItype.ConsecutiveFrame:
						if (m_flowControl.AllowFlowControl(true, newFrame.AI))
						{
							// A consecutive frame without an open reception is dropped. A frame
							// the reception rejects aborts it with a UnexpPdu indication.
							reception = m_receiveQueue.GetValueOrDefault(newFrame.AI);
							if (reception == null)
							{
								return;
							}

							reception.IndicationTiming((ConsecutiveFrame)newFrame);
							bool appendOk = reception.Append(newFrame);
							if (!appendOk)
							{
								m_receiveQueue.Remove(reception);
								var sdu = reception.SDU;
								Invoke(sdu.MessageType, sdu.AI, sdu.MessageData, sdu.Length, Result.UnexpPdu, timeStamp);
								return;
							}
						}

						break;
				}

				// Reached when flow control is disallowed for a first or consecutive frame, or for
				// any other PCI type.
				if (reception == null)
				{
					NetworkLayerHandler.log.privateLog.State("Not a network layer frame.");
					return;
				}

				// Any wait frames are queued ahead of the flow-control frame itself. The transmit
				// thread sends them in that order.
				FlowControlFrame flowControlFrame = reception.GetFlowControl();
				if (flowControlFrame != null)
				{
					reception.PossiblyInsertWaitFrames(m_pduQueue, flowControlFrame);

					m_pduQueue.Enqueue(flowControlFrame);
				}

				// The first-frame indication is raised after its flow control has been queued.
				if (newFrame.N_PCItype == N_PCItype.FirstFrame)
				{
					var sdu = reception.SDU;
					trafficLog.Traffic(new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.FFIndication, sdu.AI, timeStamp).ToString());
					m_firstFrameServer.Invoke(sdu.MessageType, sdu.AI, sdu.Length, timeStamp);
				}

				// A single frame completes here within the same call, so it is indicated with
				// Result.Ok immediately.
				if (reception.IsDone)
				{
					m_receiveQueue.Remove(reception);
					var sdu = reception.SDU;
					trafficLog.Traffic(new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.Indication, sdu.AI, sdu.MessageData, sdu.Length, timeStamp).ToString());
					Invoke(sdu.MessageType, sdu.AI, sdu.MessageData, sdu.Length, Result.Ok, timeStamp);
				}
			}
		}

		/// <summary>
		/// Returns true when the reception is stored. If one already exists for the same AI, it is
		/// aborted with UnexpPdu and replaced by the new one. Returns false when the first PDU is
		/// rejected or the add fails with no existing entry to replace.
		/// </summary>
		private bool HandleNewReception(Reception reception, N_PDU pdu, uint timeStamp)
		{
			bool appendOk = reception.Append(pdu);
			if (!appendOk)
			{
				return false;
			}

			bool addOk = m_receiveQueue.Add(reception);
			if (!addOk)
			{
				var original_rx = m_receiveQueue.GetValueOrDefault(pdu.AI);
				if (original_rx != null)
				{
					m_receiveQueue.Remove(original_rx);
					var sdu = original_rx.SDU;
					Invoke(sdu.MessageType, sdu.AI, sdu.MessageData, sdu.Length, Result.UnexpPdu, timeStamp);
					bool readd = m_receiveQueue.Add(reception);
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Called by a Reception when one of its timers expires. If the reception has already
		/// finished, it is no longer in the queue and nothing happens. Timing A maps to TimeoutA,
		/// any other timing to TimeoutCr.
		/// </summary>
		private void ReceptionTimeout(Reception.TimeoutProcedure timeoutProcedure)
		{
			using (_lock_m_receiveQueue.EnterScope())
			{
				Reception reception = m_receiveQueue.GetValueOrDefault(timeoutProcedure.ai);
				if (reception == null)
				{
					return;
				}

				m_receiveQueue.Remove(reception);

				Result result = Result.TimeoutCr;
				if (reception.Timing == TimingType.TimingA)
				{
					result = Result.TimeoutA;
				}

				var sdu = reception.SDU;
				Invoke(sdu.MessageType, sdu.AI, sdu.MessageData, sdu.Length, result, timeoutProcedure.timeStamp);
			}
		}

		private void StartTransmitThread()
		{
			m_transmitThread = new Thread(RunTransmitThread);
			m_transmitThread.Name = "Network layer - Transmit thread";

			// The run flag is set before Start, otherwise the new thread could see false and leave
			// its loop at once.
			m_runTransmitThread = true;
			m_transmitThread.Start();
		}

		private void StopTransmitThread()
		{
			// The loop sees the cleared flag only after its current pass or its sleep, so the join
			// waits up to ThreadCloseTimeout.
			m_runTransmitThread = false;
			m_transmitThread.Join(ThreadCloseTimeout);
		}

		/// <summary>
		/// Each pass first drains the PDU queue, then asks the scheduler for the next ready
		/// transmission. A frame produced by Execute is queued, and the loop continues without
		/// sleeping.
		/// </summary>
		private void RunTransmitThread()
		{
			NetworkLayerHandler.log.privateLog.State("TransmitThreadStarted");

			while (m_runTransmitThread)
			{
				while (m_pduQueue.TryPeek(out N_PDU pdu))
				{
					if (m_monitor.IsOn)
						m_monitor.Clock(9);

					bool allowFlowControlSend = true;

					// Data frames are checked against our sending direction with their own AI, and
					// flow-control frames against the receiving direction with the swapped AI. A
					// frame that fails the check is discarded from the queue.
					if (pdu.N_PCItype == N_PCItype.FirstFrame || pdu.N_PCItype == N_PCItype.ConsecutiveFrame)
					{
						if (!m_flowControl.AllowFlowControl(false, pdu.AI))
						{
							allowFlowControlSend = false;
						}
					}
					else if (pdu.N_PCItype == N_PCItype.FlowControl)
					{
						if (!m_flowControl.AllowFlowControl(true, pdu.AI.Swap()))
						{
							allowFlowControlSend = false;
						}
					}

					// requestTime comes from the owning transmission or, for flow control, from
					// the reception. A value of zero or less means the frame may be sent now.
					long requestTime = 0;
					if (allowFlowControlSend)
					{
						Transmission transmission = m_transmitQueue.GetValueOrDefault(pdu.AI);

						if (transmission != null && pdu is not FlowControlFrame)
						{
							requestTime = transmission.RequestTiming(pdu, m_statistics, m_pduTransmitter.N_AsAverage);
						}
						else if (pdu is FlowControlFrame)
						{
							using (_lock_m_receiveQueue.EnterScope())
							{
								Reception reception = m_receiveQueue.GetValueOrDefault(pdu.AI.Swap());
								if (reception != null)
								{
									requestTime = reception.RequestTiming(pdu, m_statistics, m_pduTransmitter.N_AsAverage);
								}
							}
						}

						// Send if possible
						if (requestTime <= 0)
						{
							m_pduTransmitter.m_monitor = m_monitor;
							if (m_monitor.IsOn)
							{
								m_monitor.Clock(10);
								m_monitor.Add(7, 9, 10);
							}
							N_PDU dequeued;
							using (_lock_m_receiveQueue.EnterScope())
							{
								// Separation-time blocking is used only when adaptive blocking
								// sends are on and the transmission reports the frame as of
								// concern. Flow-control frames without a transmission never use
								// it.
								bool evaluateSeparationTime = EvaluateUnconditionalBlocking(transmission, pdu);
								
								var sendSuccess = m_pduTransmitter.Send(pdu, evaluateSeparationTime);
								if (m_monitor.IsOn)
								{
									m_monitor.Clock(11);
								}

								if (transmission != null)
								{
									if (pdu is not FlowControlFrame)
									{
										transmission.ConfirmTiming(pdu);
										if (transmission.IsDone)
										{
											HandleTransmissionDone(transmission);
										}
									}
								}

								if (pdu is FlowControlFrame)
								{
									using (_lock_m_receiveQueue.EnterScope())
									{
										Reception reception = m_receiveQueue.GetValueOrDefault(pdu.AI.Swap());
										if (reception != null)
										{
											reception.ConfirmTiming(pdu);
										}
									}
								}
							}

							// The frame is removed only after it was sent, so a frame that cannot
							// go yet stays at the head for the next pass.
							if (!m_pduQueue.TryDequeue(out dequeued) && dequeued != pdu)
							{
								throw new Exception("Not able dequeue PDU from queue");
							}
						}
						// Otherwise, check if there are other PDUs that may be sent before starting idle loop (if this TX is not possible to do right now)
						else if (m_pduQueue.Count > m_pduQueue.Count(p => p.AI.Equals(pdu.AI)))
						{
							// For flow control the queue is rebuilt with other AIs' frames first
							// and this AI's frames last. A transmission's waiting frame is instead
							// taken off the queue.
							if (transmission == null)
							{
								using (_lock_m_receiveQueue.EnterScope())
								{
									// sort to prevent infinite loop
									IEnumerable<N_PDU> sorted1 = m_pduQueue.Where(p => !p.AI.Equals(pdu.AI));
									IEnumerable<N_PDU> sorted2 = m_pduQueue.Where(p => p.AI.Equals(pdu.AI));
									m_pduQueue = new ConcurrentQueue<N_PDU>(sorted1.Concat(sorted2).ToList());
								}
							}
							else
							{
								if (!m_pduQueue.TryDequeue(out N_PDU dequeued) && dequeued != pdu)
								{
									throw new Exception("Not able dequeue PDU from queue");
								}
							}
						}
						else
						{
							// Only this AI has frames waiting. The transmission is signed off the
							// scheduler while the other active elements are checked, and it is
							// removed and re-added to the transmit queue. With no other active
							// elements, the thread spins briefly before signing back up.
							if (transmission != null)
							{
								m_transmitScheduler.SignOff();
							}

							if (m_transmitScheduler.HasActiveElements())
							{
								if (transmission != null)
								{
									m_transmitQueue.Remove(transmission);
									m_transmitQueue.Add(transmission);
								}
							}
							else
							{
								Thread.SpinWait(1000);
							}

							if (transmission != null)
							{
								m_transmitScheduler.SignUp();
							}
						}
					}
					else
					{
						if (!m_pduQueue.TryDequeue(out N_PDU dequeued) && dequeued != pdu)
						{
							throw new Exception("Not able dequeue PDU from queue");
						}
					}
					if (m_monitor.IsOn)
					{
						m_monitor.Clock(12);
						m_monitor.Add(8, 11, 12);
					}
				}

				if (m_transmitScheduler.HasActiveElements())
				{
					// A finished transmission is completed here. A null frame from Execute falls
					// through to the idle sleep.
					Transmission schedReady = m_transmitScheduler.GetObject();
					if (schedReady != null)
					{
						if (schedReady.IsDone)
						{
							HandleTransmissionDone(schedReady);
						}
						else
						{
							N_PDU newFrame = schedReady.Execute();
							if (newFrame != null)
							{
								m_pduQueue.Enqueue(newFrame);
								continue;
							}
						}
					}
				}

				Thread.Sleep(TimeSpan.FromMilliseconds(WaitTimeout));
			}
		}

		private bool EvaluateUnconditionalBlocking(Transmission transmission, N_PDU pdu)
		{
			return AdaptiveBlockingSends && (transmission?.IsSeparationTimeOfConcern(pdu) ?? false);
		}

		/// <summary>
		/// Removes the transmission, then either wakes the thread waiting in RequestConfirm, which
		/// logs and returns the result itself, or raises Confirm with time stamp 0. With neither a
		/// waiting thread nor a Confirm subscriber, the result is not reported.
		/// </summary>
		private void HandleTransmissionDone(Transmission transmission)
		{
			m_transmitQueue.Remove(transmission);
			{
				if (transmission.BlockedThread != null)
				{
					if (transmission.BlockedThread.IsAlive)
					{
						transmission.BlockedThread.Interrupt();
					}
				}
				else if (Confirm != null)
				{
					var sdu = transmission.SDU;
					trafficLog.Traffic(new Iso157652MessageReceive(Iso157652MessageReceive.Primitive.Confirm, sdu.AI, transmission.Result).ToString());
					Confirm.Invoke(sdu.MessageType, sdu.AI, transmission.Result, 0u, null);
				}
			}
		}

		/// <summary>
		/// AdvancedFlowControl and FlowControl expose the same ServerFlowControl instance.
		/// </summary>
		public IAdvancedFlowControl AdvancedFlowControl
		{
			get => m_flowControl;
		}
		public IFlowControl FlowControl
		{
			get => m_flowControl;
		}
		public IConfiguration Configuration
		{
			get => m_configuration;
		}

		public ITiming Timing
		{
			get => m_timing;
		}

		public IStatistics Statistics
		{
			get => m_statistics;
		}
	}
}
