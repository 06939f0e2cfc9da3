/*
 * Sends ReadDataByPeriodicIdentifier requests for one periodic identifier and routes the periodic
 * data that follows back to the requesting task. A start request attaches a CAN datalink handle
 * from the communication broker and subscribes one static handler to UUDT indications. A
 * stopSending request asks the broker to free that handle. Each task registers itself in a static
 * table keyed by target address, source address and identifier. The handler looks up the open task
 * for each indication and appends the sample to that task's progress tracker.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ReadPeriodicDataStartAndCollectTask : ServiceTask
	{
		readonly IConnection connection;

		readonly System.Threading.Lock syncObject = new System.Threading.Lock();

		internal readonly byte dddid;

		readonly TransmissionMode transmissionMode;

		/// <summary>
		/// Built once in the constructor. Its address info and identifier also form the task's key
		/// in ReadPeriodicDataControl.
		/// </summary>
		internal ReadDataByPeriodicIdentifier.RequestParams requestParameters = null;

		public ReadPeriodicDataStartAndCollectTask(IConnection connection, IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, int priority, byte dddid, TransmissionMode transmissionMode, ProgressTracker progressTracker)
			:base(appLayer, appLayer.ReadDataByPeriodicIdentifier, sa, ta, taType, priority)
		{
			this.connection = connection;
			this.dddid = dddid;
			this.transmissionMode = transmissionMode;
			requestParameters = CreateRequestParams();
			ProgressTracker = progressTracker;
		}

		ReadDataByPeriodicIdentifier.RequestParams CreateRequestParams()
		{

			ReadDataByPeriodicIdentifier.RequestParams parameters = new ReadDataByPeriodicIdentifier.RequestParams();

			parameters.PeriodicDataIdentifier = new Byte[] { dddid };
			parameters.TransmissionMode = transmissionMode;
			parameters.AddressInfo = new AI(sa, ta, taType);
			// Positive responses are kept, and HandleConfirm relies on them to conclude a
			// stopSending task.
			parameters.SuppressPositiveResponse = false;

			return parameters;
		}

		/// <summary>
		/// Returning false leaves a start task Busy, and Busy is the only state in which the static
		/// handler passes it samples.
		/// </summary>
		protected override bool HandleConfirm(BaseConfirmParams parameters)
		{
			//only stopSending will generate a positive response
			if (transmissionMode == TransmissionMode.stopSending)
			{
				// Return true if you want to conclude the task.
				// Return false if you want to keep it open.
				return true;
			}
			// Return true if you want to conclude the task.
			// Return false if you want to keep it open.
			return false;
		}

		internal void HandleSample(ReadDataByPeriodicIdentifier.PeriodicUUDTIndicationParams parameters)
		{
			// The tracker must be a ReadPeriodicDataProgressTracker. Each sample carries the
			// indication's timestamp, identifier and data record.
			byte periodicDataIdentifier = parameters.PeriodicDataIdentifier;
			(ProgressTracker as ReadPeriodicDataProgressTracker).AddSample(new PeriodicDataSample(parameters.TimeStamp, periodicDataIdentifier, parameters.DataRecord));
		}

		/// <summary>
		/// Removes the task from the routing table before concluding it as completed, so later
		/// indications for its key are dropped. WakeUp is called afterwards.
		/// </summary>
		internal void StopListening()
		{
			ReadPeriodicDataControl.RemoveTask(this);
			this.Conclude(TaskState.Completed);
			WakeUp();
		}

		private void FreeUudtHandler()
		{
          ILogicalLinkControlServices isoCan = AppLayer.ReadDataByPeriodicIdentifier.Iso11898DatalinkLayerServices;
          // The handle is cleared and the handler unsubscribed only when the broker's release call
          // returns true. Otherwise both stay in place.
          if (isoCan != null &&
            Tea2PlusContext.CommunicationBroker.FreeIsoCanInternal(isoCan))
          {
            AppLayer.ReadDataByPeriodicIdentifier.Iso11898DatalinkLayerServices = null;
            AppLayer.ReadDataByPeriodicIdentifier.UUDTIndication -= ReadPeriodicDataControl.ReadDataByPeriodicIdentifierUudtIndicationStatic;
          }
		}

		protected override void ExecuteRequest()
		{
			lock (syncObject)
			{
				if (transmissionMode == TransmissionMode.stopSending)
				{
					FreeUudtHandler();
					
				}
				else
				{
					// Obtain UUDT communication handle, if necessary from communication broker
					ILogicalLinkControlServices isoCan = Tea2PlusContext.CommunicationBroker.GetIsoCanInternal(connection);
					// Only the first start attaches a handle. Later starts keep the handle already
					// set, and the one just obtained is not used.
					if (AppLayer.ReadDataByPeriodicIdentifier.Iso11898DatalinkLayerServices == null)
					{
						AppLayer.ReadDataByPeriodicIdentifier.Iso11898DatalinkLayerServices = isoCan;
						// Removing the handler before adding it keeps the static handler
						// subscribed once, even if it was already attached.
						AppLayer.ReadDataByPeriodicIdentifier.UUDTIndication -= ReadPeriodicDataControl.ReadDataByPeriodicIdentifierUudtIndicationStatic;
						AppLayer.ReadDataByPeriodicIdentifier.UUDTIndication += ReadPeriodicDataControl.ReadDataByPeriodicIdentifierUudtIndicationStatic;
					}
				}
			}
			// Stop tasks register here too. A stop task has the same key as its start task, so it
			// replaces the start task's entry.
			ReadPeriodicDataControl.AddTask(this);
			AppLayer.ReadDataByPeriodicIdentifier.Request(requestParameters, BeforeSendingRequest);
		}
	}

	/// <summary>
	/// Process-wide routing table that maps each key to the latest task registered for it, guarded
	/// by one static lock.
	/// </summary>
	static class ReadPeriodicDataControl
	{
		private static readonly System.Threading.Lock syncObject = new System.Threading.Lock();
		private static Dictionary<string, ReadPeriodicDataStartAndCollectTask> allOpenTasks = new Dictionary<string, ReadPeriodicDataStartAndCollectTask>();
		/// <summary>
		/// Returns string based on % ai.TA, % ai.SA and % dddid with "_" separator.
		/// </summary>
		static private string GetKey(AI ai, byte dddid)
		{
			return ai.TA.ToString() + "_" + ai.SA.ToString() + "_" + dddid.ToString();
		}

		/// <summary>
		/// Returns string based on % ai.TA, % ai.SA and % dddid with "_" separator from inparameter.
		/// </summary>
		static private string GetKey(ReadPeriodicDataStartAndCollectTask task)
		{
			return GetKey(task.requestParameters.AddressInfo, task.requestParameters.PeriodicDataIdentifier[0]);
		}


		static internal void AddTask(ReadPeriodicDataStartAndCollectTask task)
		{
			lock (syncObject)
			{
				string key = GetKey(task);
				// Remove before Add replaces any existing entry for the key, where Dictionary.Add
				// alone would throw on a duplicate.
				allOpenTasks.Remove(key);
				allOpenTasks.Add(key, task);
			}
		}

		static internal void RemoveTask(ReadPeriodicDataStartAndCollectTask task)
		{
			lock (syncObject)
			{
				string key = GetKey(task);
				allOpenTasks.Remove(key);
			}
		}

		internal static void ReadDataByPeriodicIdentifierUudtIndicationStatic(ReadDataByPeriodicIdentifier.PeriodicUUDTIndicationParams parameters)
		{
			ReadPeriodicDataStartAndCollectTask task;

			lock (syncObject)
			{
				// The indication's address info is swapped before the key is built, so that it can
				// match the key built from the request's address info. Example: a request with SA
				// 241, TA 16 and identifier 5 is keyed "16_241_5".
				string key = GetKey(parameters.AddressInfo.Swap(), parameters.PeriodicDataIdentifier);

				if (allOpenTasks == null)
				{
					allOpenTasks = new Dictionary<string, ReadPeriodicDataStartAndCollectTask>();
				}
				if (!allOpenTasks.TryGetValue(key, out task))
				{
					return;
				}

				// Indications with no registered key, or for a task that is no longer Busy, are
				// dropped without notice.
				if (task.State != TaskState.Busy)
				{
					return;
				}

				// The sample is handled while the lock is held, so it cannot interleave with
				// registration or removal.
				task.HandleSample(parameters);
			}
		}
	}
}
