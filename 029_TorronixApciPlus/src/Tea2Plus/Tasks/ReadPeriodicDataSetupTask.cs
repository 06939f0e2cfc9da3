/*
 * Sets up periodic data reading from one node as a fixed sequence of four tasks. The sequence
 * first switches to the extended session, then runs a start task that requests periodic
 * transmission of one identifier and stays open collecting samples. A stop task requesting
 * stopSending follows, and finally a switch back to the default session. Both request tasks feed
 * the same progress tracker, and callers drain its samples through PopProgressItems. StopListening
 * ends the start task so the sequence can move on to the stop request and the session reset.
 */
using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ReadPeriodicDataSetupTask : SequentialTaskSet
	{
		readonly IConnection connection;
		readonly IDiagnosticServices appLayer;
		readonly ushort sa;
		readonly Tea2PlusNode node;
		readonly byte dddid;
		readonly int priority;
		readonly ReadPeriodicDataSpeed readPeriodicDataSpeed;


		ReadPeriodicDataStartAndCollectTask stopTask;
		CoordinatedSessionControlTask extendedSessionTask;
		Shield<ReadPeriodicDataStartAndCollectTask> startAndCollectTask;
		CoordinatedSessionControlTask diagnosticSessionTask;

		public ReadPeriodicDataSetupTask(IConnection connection, IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, byte dddid, int priority, ReadPeriodicDataSpeed readPeriodicDataSpeed)
			: base(priority)
		{
			this.connection = connection;
			this.appLayer = appLayer;
			this.sa = sa;
			this.node = node;
			this.dddid = dddid;
			this.priority = priority;
			this.readPeriodicDataSpeed = readPeriodicDataSpeed;
			// Shared with both request tasks. They write incoming samples into it and
			// PopProgressItems reads them out.
			ProgressTracker = new ReadPeriodicDataProgressTracker();
			// The speed is converted by its underlying numeric value, so its values must line up
			// with the matching TransmissionMode members.
			TransmissionMode transmissionMode = (TransmissionMode)this.readPeriodicDataSpeed;
			if (extendedSessionTask == null)
			{
				AddExtendedSessionTask();
			}
			startAndCollectTask = new Shield<ReadPeriodicDataStartAndCollectTask>(new ReadPeriodicDataStartAndCollectTask(this.connection, this.appLayer, this.sa, this.node.Id.PhysicalAddress, TAType.Physical, this.priority, this.dddid, transmissionMode, ProgressTracker));
			Add(startAndCollectTask);
			stopTask = new ReadPeriodicDataStartAndCollectTask(this.connection, this.appLayer, this.sa, this.node.Id.PhysicalAddress, TAType.Physical, this.priority, this.dddid, TransmissionMode.stopSending, ProgressTracker);
			Add(stopTask);
			if (extendedSessionTask != null)
			{
				AddDefaultSessionTask();
			}
		}

		void AddDefaultSessionTask()
		{
          diagnosticSessionTask = new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, SessionType.DefaultSession, Priority);
          Add(diagnosticSessionTask);
		}

		void AddExtendedSessionTask()
		{
          extendedSessionTask = new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, SessionType.ExtendedDiagnosticSession, Priority);
          Add(extendedSessionTask);
		}

		public void StopListening()
		{
			// Ends the open-ended start task. Until this is called, the sequence does not reach
			// the stop request.
			startAndCollectTask.Shielded.StopListening();
		}

		public override Progress GetProgress()
		{
			return new Progress((int)GetProgressPercentage());
		}

		public override Object PopProgressItems()
		{
			// Returns the buffered samples and empties the buffer, so each sample is handed out
			// once.
			return (ProgressTracker as ReadPeriodicDataProgressTracker).GetAndClearSamples();
		}

		/// <summary>
		/// Carries no data, since samples are delivered through PopProgressItems; this method only
		/// surfaces failure. The start task's exception is thrown first, otherwise the first
		/// exception found among the tasks in sequence order.
		/// </summary>
		public ReadPeriodicDataResult GetResult()
		{
			ReadPeriodicDataResult result = new ReadPeriodicDataResult();

			if (startAndCollectTask.Shielded.State == TaskState.Failed)
			{
				throw startAndCollectTask.Shielded.Exception;
			}

			foreach (var task in this.Tasks)
			{
				if (task.Exception != null)
				{
					throw task.Exception;
				}
			}

			return result;
		}
	}
}
