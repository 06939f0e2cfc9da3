/*
 * Reads the memory ranges and data identifiers that share one access level from a node. With
 * security data, the sequence first runs a security-access enter task followed by a Cliff that
 * inspects its outcome. Only on success are the two read tasks and a security-access leave task
 * appended; on failure the error is kept and reported in the result. Without security data the
 * reads are added directly. The read tasks exist from construction, so items can be added before
 * the tasks join the sequence, and results and progress always come from them.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ReadSameAccessNodeDataTask : SequentialTaskSet
	{
		static private readonly BothLogs log = new BothLogs(new DoubleLog(typeof (ReadSameAccessNodeDataTask)));

		ReadMemoryRangesTask readMemoryRangesTask;

		ReadDataIdentifiersTask readDataIdentifiersTask;

		CoordinatedSecurityControlTask leaveCoordinatedSecurityControlTask;

		Exception securityAccessException;

		bool abortOnError;

		bool optimizeRanges;

		bool abortOnAdapterError;

		internal ReadSameAccessNodeDataTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, ISecurityData securityData, byte accessLevel, int priority, bool abortOnError, bool abortOnAdapterError, Fingerprint fingerprint, bool optimizeRanges, Commands.ICommandControl commandControl, TimingParameters? specificTimingForRead = null)
			: base(priority)
		{
			// Skipping security access makes this level run like an unsecured one, with no enter,
			// Cliff or leave task.
			if (commandControl != null && commandControl.SkipSecurityAccess)
			{
				securityData = null;
			}
			AccessLevel = accessLevel;
			Node = node;
			this.abortOnError = abortOnError;
			this.abortOnAdapterError = abortOnAdapterError;
			this.optimizeRanges = optimizeRanges;

			if (securityData != null)
			{
				Shield<GuardedCoordinatedSecurityControlTask> coordinatedSecurityTask = new Shield<GuardedCoordinatedSecurityControlTask>(new GuardedCoordinatedSecurityControlTask(securityData, appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, accessLevel, SecurityMode.Enter, fingerprint, new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }, priority: priority));
				// The Cliff is given the enter task and EvaluteSecurityAccess. The reads are not
				// yet in the sequence, so whether they run depends on that evaluation.
				Cliff<Shield<GuardedCoordinatedSecurityControlTask>> cliff = new Cliff<Shield<GuardedCoordinatedSecurityControlTask>>(coordinatedSecurityTask, EvaluteSecurityAccess);

				Add(coordinatedSecurityTask);
				Add(cliff);
			}

			readMemoryRangesTask = new ReadMemoryRangesTask(appLayer, sa, node.Id.PhysicalAddress, priority: priority, abortOnError: this.abortOnError, abortOnAdapterError: this.abortOnAdapterError, optimizeRanges: optimizeRanges, timingParameters: specificTimingForRead);
			readDataIdentifiersTask = new ReadDataIdentifiersTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, priority: priority, abortOnError: this.abortOnError, abortOnAdapterError: this.abortOnAdapterError, timingParameters: specificTimingForRead);

			// The leave task is created here but only joins the sequence together with the reads,
			// after a successful enter.
			if (securityData != null)
			{
				leaveCoordinatedSecurityControlTask = new CoordinatedSecurityControlTask(securityData, appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, accessLevel, SecurityMode.Leave, null, new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }, priority: priority);
			}
			else
			{
				AddSubTasksToTaskSet();
			}
		}

		private void EvaluteSecurityAccess(Shield<GuardedCoordinatedSecurityControlTask> coordinatedSecurityTask)
		{
			if (coordinatedSecurityTask.Exception == null)
			{
				AddSubTasksToTaskSet();
			}
			else
			{
				// Since security access has failed, we don't want report 
				// all continued tasks as errors (they would have failed anyway),
				// but instead just return the error for the coordinated session control task.
				// Therefore we save exception and return it explicitly on GetResult
				securityAccessException = coordinatedSecurityTask.Exception;
			}
		}

		private void AddSubTasksToTaskSet()
		{
			Add(readMemoryRangesTask);
			Add(readDataIdentifiersTask);
			if (leaveCoordinatedSecurityControlTask != null)
			{
				Add(leaveCoordinatedSecurityControlTask);
			}
		}

		/// <summary>
		/// When the leave task never joined Tasks, because security access failed or was never
		/// evaluated, it is disposed here directly. When it did join, it is left to base.Dispose.
		/// </summary>
		public override void Dispose()
		{
			//Task has been run, but Child tasks not processed!
			if (leaveCoordinatedSecurityControlTask != null && Tasks.Contains(leaveCoordinatedSecurityControlTask) == false)
			{
				leaveCoordinatedSecurityControlTask.Dispose();
			}

			base.Dispose();
		}

		public Tea2PlusNode Node { get; }

		/// <summary>
		/// Items go to the read task even before it is in the sequence. If security access fails
		/// they never run, but they still count in NumberOfServiceTasks.
		/// </summary>
		public void AddMemoryRange(Tea2PlusMemoryRange memoryRange)
		{
			readMemoryRangesTask.AddRange(memoryRange);
		}

		public void AddDataIdentifier(ushort did, int size)
		{
			readDataIdentifiersTask.AddDataIdentifier(did, size);
		}

		internal ReadNodeDataResult GetResult()
		{
			ReadNodeDataResult result = new ReadNodeDataResult();
			// Results come from the read tasks whether or not they ran.
			result.MemoryRangeResult = readMemoryRangesTask.GetResult();
			result.DataIdentifierResult = readDataIdentifiersTask.GetResult();

			if (SecurityAccessFailed())
			{
				AddErrorToResult(result, securityAccessException);
			}

			return result;
		}

		private bool SecurityAccessFailed()
		{
			return securityAccessException != null;
		}

		/// <summary>
		/// Also called by ReadNodeDataTask for a failed extended session. The exception is given
		/// this level's ranges and identifiers as context, then added to both error lists.
		/// </summary>
		internal void AddErrorToResult(ReadNodeDataResult result, Exception error)
		{
			Check.NotNull.Require(log, error, "error");

			MemoryRangeExceptionHelper.AddContextData(error, readMemoryRangesTask.OriginalRanges);
			AddIfNotAlreadyThere(error, result.MemoryRangeResult.Errors);
			DidExceptionHelper.AddContextData(error, readDataIdentifiersTask.Dids);
			AddIfNotAlreadyThere(error, result.DataIdentifierResult.Errors);
		}

		private static void AddIfNotAlreadyThere(Exception error, IList<Exception> errors)
		{
			Check.NotNull.Require(log, errors, "errors");

			// Exception does not override Equals, so Contains matches the same exception object.
			// One failure is therefore listed once even when added again.
			if (errors.Contains(error) == false)
			{
				errors.Add(error);
			}
		}

		public override Progress GetProgress()
		{
			if (State == TaskState.Completed)
			{
				return new Progress(100);
			}

			// Unlike ReadNodeDataTask, which reports 100 when there is nothing to read, this task
			// reports 0 until it is completed.
			if (NumberOfServiceTasks == 0)
			{
				return new Progress(0);
			}

			// Weighted average of the two reads. Example: 2 ranges at 50% and 3 identifiers at
			// 100% give (2*50 + 3*100) / 5 = 80.
			return new Progress((NumberOfMemoryRangesTasks * readMemoryRangesTask.GetProgress().Percentage + NumberOfDataIdentifiersTasks * readDataIdentifiersTask.GetProgress().Percentage) / NumberOfServiceTasks);
		}

		public int NumberOfServiceTasks
		{
			get { return NumberOfMemoryRangesTasks + NumberOfDataIdentifiersTasks; }
		}

		public int NumberOfMemoryRangesTasks
		{
			get { return readMemoryRangesTask.NumberOfRanges; }
		}

		public int NumberOfDataIdentifiersTasks
		{
			get { return readDataIdentifiersTask.NumberOfIdentifiers; }
		}

		public override object PopProgressItems()
		{
			return new ReadNodeDataResult()
			{
				MemoryRangeResult = readMemoryRangesTask.PopProgressItems() as ReadMemoryRangesTaskResult,
				DataIdentifierResult = readDataIdentifiersTask.PopProgressItems() as ReadDataIdentifiersTaskResult
			};
		}

		/// <summary>
		/// Fixed at construction. ReadNodeDataTask uses it to find the task for a level and to keep
		/// tasks in level order.
		/// </summary>
		public byte AccessLevel { get; private set; }
	}
}
