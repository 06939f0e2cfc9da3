/*
 * Sends one network-layer service data unit as a sequence of frames and drives the sender side of
 * ISO 15765-2 flow control. While the instance is registered with the scheduler, Execute is polled
 * and hands out the current PDU once. That PDU's confirmation, through ConfirmTiming, ConfirmPdu
 * or the next Execute, advances the transfer in HandleConfirm. After a first frame or a full block
 * the instance signs off (Idle) and waits for a flow control frame, whose ContinueToSend moves the
 * index on and signs up again. One timer enforces N_As and N_Bs, a stopwatch measures STmin and
 * N_Cs, and every entry point takes the same lock over the PDU list and these fields.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
	internal class Transmission : SduTransaction, ISchedulable
	{
		/// <summary>
		/// Block size and STmin copied from the most recent flow control frame.
		/// </summary>
		private ReceptionParameters m_receptionParameters;
		/// <summary>
		/// Consecutive frames confirmed in the current block, compared with BlockSize to decide
		/// when to wait for the next flow control frame.
		/// </summary>
		private byte m_consecutiveFramesCount;
		private Timer m_idleTimer;
		private readonly int m_N_As;
		private readonly int m_N_Bs;
		private readonly int m_N_Cs;
		private readonly uint m_wftmax;
		/// <summary>
		/// Wait frames received since the last ContinueToSend. Above a non-zero m_wftmax the
		/// transfer ends with WftOvrn.
		/// </summary>
		private uint m_waitFrameCount;
		private ScheduleHandler m_scheduleHandler;

		/// <summary>
		/// Set when a consecutive frame is confirmed, so the next one waits out STmin in
		/// RequestTiming. It is cleared once that wait is over.
		/// </summary>
		private bool m_timingSTmin;
		/// <summary>
		/// True while registered with the scheduler. Flow control frames are only accepted while it
		/// is false.
		/// </summary>
		private bool isScheduled;

		/// <summary>
		/// These are static, so injection settings apply to every transmission. They act only in
		/// HandleConfirm, after a consecutive frame at InjectAfterIndex.
		/// </summary>
		internal static bool ErrorInjection = false;
		internal static int NumberOfInjections = 1;
		internal static ErrorInjectionType ErrorInjectionType;
		internal static int InjectAfterIndex = 0;

		public Transmission(N_SDU sdu, uint As, uint Bs, uint Cs, uint wftmax, IScheduler scheduler)
			: base(sdu)
		{
			m_N_As = (int)As;
			m_N_Bs = (int)Bs;
			m_N_Cs = (int)Cs;
			m_wftmax = wftmax;
			m_consecutiveFramesCount = 0;
			m_waitFrameCount = 0;
			// The single-argument Timer constructor leaves the timer unarmed until Change is
			// called.
			m_idleTimer = new Timer(TransmissionTimeout);
			m_scheduleHandler = new ScheduleHandler(scheduler);
			// Registering at once lets the first Execute hand out the single or first frame.
			SignUp();
		}

		public System.Threading.Thread BlockedThread { get; set; }

		public ISchedulee Schedulee
		{
			get { return this.m_scheduleHandler; }
		}

		public bool IsMultiPart
		{
			get { return m_pduList != null && m_pduList.Count > 1; }
		}

		public override bool IsValid
		{
			// A multi-frame transfer needs flow control back from one receiver, so it is only
			// valid with physical target addressing.
			get { return (!this.IsMultiPart || (this.m_sdu.AI.TAType == TAType.Physical)) && base.IsValid; }
		}

		public void HandleFlowControl(FlowControlFrame flowControl)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				// Being scheduled means no flow control is awaited, so a frame arriving now is
				// dropped without touching any state.
				if (this.isScheduled)
				{
					NetworkLayerHandler.log.privateLog.Debug("Ignoring unexpected flow control frame.");
					return;
				}

				m_receptionParameters.BlockSize = flowControl.BS;
				m_receptionParameters.SeparationTime = flowControl.STmin;

				if (flowControl.FS == FlowControlFrame.FlowStatus.ContinueToSend)
				{
					NetworkLayerHandler.log.privateLog.State("FC:ContinueToSend TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					m_consecutiveFramesCount = 0;
					m_waitFrameCount = 0;
					// The index still points at the first frame, or at the last consecutive frame
					// of the finished block, so this moves it to the next frame to send.
					m_pduIndex++;
					Resume();
				}
				else if (flowControl.FS == FlowControlFrame.FlowStatus.Wait)
				{
					NetworkLayerHandler.log.privateLog.State("FC:Wait TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					m_waitFrameCount++;
					// With m_wftmax 2, the third Wait frame ends the transfer. A value of 0
					// disables the limit.
					if (m_wftmax > 0 && m_waitFrameCount > m_wftmax)
					{
						m_isDone = true;
						m_result = Result.WftOvrn;
						Resume();
					}
				}
				else if (flowControl.FS == FlowControlFrame.FlowStatus.Overflow)
				{
					NetworkLayerHandler.log.privateLog.State("FC:Overflow TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					// Overflow aborts only while the current PDU is the first frame. Later it is
					// ignored.
					if (this.m_pduList[this.m_pduIndex].GetType() == typeof(FirstFrame))
					{
						m_isDone = true;
						m_result = Result.BufferOvflw;
						Resume();
					}
				}
			}
		}

		public N_PDU Execute()
		{
			System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope();
			try
			{
				if (m_isDone)
				{
					NetworkLayerHandler.log.privateLog.Debug("Transmission is done (m_isDone == true)");
					Done();
					return null;
				}

				if (m_pduIndex >= m_pduList.Count)
				{
					NetworkLayerHandler.log.privateLog.State("PDU index out of range.TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					Done();
					return null;
				}

				var pdu = m_pduList[m_pduIndex];
				if (pdu == null)
				{
					NetworkLayerHandler.log.privateLog.State("PDU is null. TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					Done();
					return null;
				}

				// A PDU is handed out only once: the first poll moves it to Requested and returns
				// it for sending.
				if (pdu.State == N_PDU.PduState.Initial)
				{
					NetworkLayerHandler.log.privateLog.State("Initial => Requested, TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					pdu.State = N_PDU.PduState.Requested;
					return pdu;
				}

				// A PDU still in Requested on the next poll means no confirmation came in between,
				// so the transfer ends without changing the result.
				if (pdu.State == N_PDU.PduState.Requested)
				{
					NetworkLayerHandler.log.privateLog.State("PDU requested but not confirmed. TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
					Done();
					return null;
				}

				if (pdu.State == N_PDU.PduState.TransmitConfirmed)
				{
					HandleConfirm(pdu);
					return null;
				}

				if (pdu.State == N_PDU.PduState.ConfirmTimeout)
				{
					m_result = Result.TimeoutA;
				}
				else
				{
					NetworkLayerHandler.log.privateLog.State("Unexpected PDU state: {0}.", pdu.State);
					m_result = Result.Error;
				}

				NetworkLayerHandler.log.privateLog.Debug("No more PDU to send.");
				Done();
				return null;
			}
			finally
			{
				scope.Dispose();
			}
		}

		internal void ConfirmPdu(N_PDU pdu)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				// Make sure that the pdu is still valid
				if (pdu.Equals(this.m_pduList[this.m_pduIndex]) == false)
				{
					// the pdu is not valid anymore, just return
					return;
				}

				this.HandleConfirm(pdu);
			}
		}

		private void HandleConfirm(N_PDU pdu)
		{
			if (pdu.GetType() == typeof(SingleFrame))
			{
				NetworkLayerHandler.log.privateLog.State("Confirmed SF TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
				m_result = Result.Ok;
				Done();
			}
			else if (pdu.GetType() == typeof(FirstFrame))
			{
				NetworkLayerHandler.log.privateLog.State("Confirmed FF TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
				Idle();
			}
			else if (pdu.GetType() == typeof(ConsecutiveFrame))
			{
				NetworkLayerHandler.log.privateLog.State("Confirmed CF TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
				this.m_timingSTmin = true;
				m_consecutiveFramesCount++;
				// Pause for flow control once BlockSize frames of this block are confirmed, unless
				// this was the last frame. With BlockSize 8, the 8th confirmed frame idles here.
				// BlockSize 0 never pauses.
				if ((m_receptionParameters.BlockSize > 0) && (m_pduIndex + 1 < m_pduList.Count) && (m_consecutiveFramesCount == m_receptionParameters.BlockSize))
				{
					Idle();
				}
				else
				{
					if (ErrorInjection && m_pduIndex == InjectAfterIndex)
					{
						switch (ErrorInjectionType)
						{
							#region Hard Erorr Injection
							// Skip advances two places, so the following consecutive frame is
							// never sent. Break jumps past the end, so the check below reports Ok
							// with frames unsent.
							case ErrorInjectionType.Skip:
								m_pduIndex+=2;
								break;
							case ErrorInjectionType.Break:
								m_pduIndex = m_pduList.Count;
								break;
								#endregion
								#region Count Based
							case ErrorInjectionType.SkipCount:
								m_pduIndex += 2;
								// The count variants act NumberOfInjections times, then switch
								// injection off for all transmissions.
								if (--NumberOfInjections == 0)
								{
									ErrorInjection = false;
								}
								break;
							case ErrorInjectionType.BreakCount:
								m_pduIndex = m_pduList.Count;
                                if (--NumberOfInjections == 0)
                                {
                                    ErrorInjection = false;
                                }
                                break;
								#endregion
							default:
								break;
						}
					}
					else
					{
						m_pduIndex++;
					}

					// Reaching the end after a consecutive frame is the only multi-frame path that
					// sets Ok.
					if (m_pduIndex >= m_pduList.Count)
					{
						m_result = Result.Ok;
						Done();
					}
				}
			}
			else
			{
				NetworkLayerHandler.log.privateLog.State("Unexpected PDU type: {0}.", pdu.GetType());
				Done();
			}
		}

		/// <summary>
		/// Ends the transfer with the caller's result. An armed timer that fires later only stops
		/// itself, since m_isDone is then set.
		/// </summary>
		public void Cancel(Result result)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				NetworkLayerHandler.log.privateLog.State("Cancel TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
				m_result = result;
				Done();
			}
		}

		public void IndicationTiming(FlowControlFrame pdu)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				if (pdu.FS == FlowControlFrame.FlowStatus.ContinueToSend)
				{
					// ContinueToSend starts the STmin and N_Cs clock for the next consecutive
					// frame and stops the N_Bs timer.
					m_watch.Restart();
					m_idleTimer?.Change(-1, -1);
					m_timing = TimingType.TimingC;
				}
				else if (pdu.FS == FlowControlFrame.FlowStatus.Wait)
				{
					// Each Wait frame re-arms N_Bs from now, granting a fresh interval.
					m_idleTimer?.Change(m_N_Bs, -1);
					m_timing = TimingType.TimingB;
				}
			}
		}

		public long RequestTiming(N_PDU pdu, ServerStatistics statistics, int aAverage)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				if (pdu.N_PCItype == N_PCItype.ConsecutiveFrame && this.m_timingSTmin)
				{
					// STmin is converted to tenths of a millisecond. Values 0 to 127 are
					// milliseconds (20 becomes 200), and 241 to 249 are 100 to 900 microseconds
					// (243 becomes 3). Every other value is treated as the 127 ms maximum, 1270.
					long separationTime = 1270;
					if (m_receptionParameters.SeparationTime < 128)
					{
						separationTime = m_receptionParameters.SeparationTime * 10;
					}
					else if (m_receptionParameters.SeparationTime > 240 && m_receptionParameters.SeparationTime < 250)
					{
						separationTime = m_receptionParameters.SeparationTime - 240;
					}

					// The frame must wait for the larger of STmin and N_Cs (scaled by 10), counted
					// from the last confirmation. With STmin 20 ms (200) and 150 already elapsed,
					// 50 is returned as the remaining wait.
					var waitTime = Math.Max(separationTime, m_N_Cs * 10) - m_watch.Time;
					if (waitTime > 0)
					{
						return waitTime;
					}

					this.m_timingSTmin = false;
					// The elapsed time, scaled back by 10, is recorded as the actual N_Cs.
					statistics.AddCsTime((uint)(m_watch.Time / 10));
				}

				// Every frame that goes out arms the N_As timer until its transmit confirmation.
				m_idleTimer?.Change(m_N_As, -1);
				m_timing = TimingType.TimingA;
			}

			return 0; // value means "no wait"
		}

		public void ConfirmTiming(N_PDU pdu)
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				bool handleBs = pdu.N_PCItype == N_PCItype.FirstFrame;
				// The count is only incremented later in HandleConfirm, so +1 means this
				// confirmation completes the block and flow control must arrive within N_Bs.
				if (m_receptionParameters.BlockSize > 0 && m_consecutiveFramesCount + 1 == m_receptionParameters.BlockSize)
				{
					handleBs = true;
				}

				if (handleBs)
				{
					m_idleTimer?.Change(m_N_Bs, -1);
					m_timing = TimingType.TimingB;
				}
				else
				{
					m_watch.Restart();
					m_idleTimer?.Change(-1, -1);
					m_timing = TimingType.TimingC;
				}

				if (pdu.State == N_PDU.PduState.TransmitConfirmed)
				{
					HandleConfirm(pdu);
				}
			}
		}

		private void SignUp()
		{
			if (!isScheduled)
			{
				m_scheduleHandler.SignUp();
				isScheduled = true;
			}
		}

		private void SignOff()
		{
			m_scheduleHandler.SignOff();
			isScheduled = false;
		}

		/// <summary>
		/// Idle, Resume and Done only change scheduling and flags. Their callers already hold the
		/// lock.
		/// </summary>
		private void Idle()
		{
			NetworkLayerHandler.log.privateLog.State("Idle TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
			SignOff();
		}

		private void Resume()
		{
			NetworkLayerHandler.log.privateLog.State("Resume TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
			SignUp();
		}

		/// <summary>
		/// Done does not set m_result, so callers that need a particular result set it first.
		/// </summary>
		private void Done()
		{
			NetworkLayerHandler.log.privateLog.State("Done TA:{0} SA:{1}", m_sdu.AI.TA, m_sdu.AI.SA);
			SignOff();
			m_isDone = true;
		}

		/// <summary>
		/// Timer callbacks run on a thread-pool thread, and exceptions are logged here so none
		/// escape the callback.
		/// </summary>
		private void TransmissionTimeout(object data)
		{
			try
			{
				this.HandleTransmissionTimeout();
			}
			catch (Exception e)
			{
				log.Private.Error(e);
			}
		}

		private void HandleTransmissionTimeout()
		{
			using (System.Threading.Lock.Scope scope = this._lock_m_pduList.EnterScope())
			{
				// A timer that fires after the end, successful or not, only stops itself and
				// leaves the result as it is. Every path that sets Ok also calls Done().
				if (m_isDone)
				{
					m_idleTimer.Change(-1, -1);
				}
				else
				{
					// A timeout under TimingC leaves the result unchanged, while A and B map to
					// TimeoutA and TimeoutBs.
					if (m_timing == TimingType.TimingB)
					{
						m_result = Result.TimeoutBs;
					}
					else if (m_timing == TimingType.TimingA)
					{
						m_result = Result.TimeoutA;
					}

					NetworkLayerHandler.log.privateLog.Debug("Transmission timeout {0}", m_timing);
					m_isDone = true;
					// Signing up again lets the next Execute see m_isDone and finish through Done.
					Resume();
				}
			}
		}

		public bool IsSeparationTimeOfConcern(N_PDU pdu)
		{
			// Only consecutive frames with a non-zero STmin report a separation time to respect.
			return pdu.N_PCItype == N_PCItype.ConsecutiveFrame && this.m_receptionParameters.SeparationTime != 0;
		}
	}
}
