/*
 * Reads memory ranges and data identifiers from one node, grouping them into one child read task
 * per security access level. Callers add items together with their access level. The first item
 * for a level creates that level's task and slots it into the sequence in ascending level order,
 * and the first secured level also appends a switch to the extended session ahead of it. On the
 * first Execute a default-session switch is appended at the end, so the node goes back to the
 * default session after the reads. Results, progress and progress items are gathered by walking
 * the child read tasks in sequence order and merging them.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ReadNodeDataTask : SequentialTaskSet
	{
		/// <summary>
		/// Set by Initiate so the default-session task is appended only once, however often Execute
		/// runs. GetProgress reports 0 until it is set.
		/// </summary>
		bool isInitiated;

		IDiagnosticServices appLayer;

		ushort sa;

		LevelSecurityData securities;

		/// <summary>
		/// Created only when a level with security data is added. If it fails, GetResult reports
		/// its failure against every secured level.
		/// </summary>
		CoordinatedSessionControlTask extendedSessionTask;

		CoordinatedSessionControlTask diagnosticSessionTask;

		bool abortOnError;

		Fingerprint fingerprint;

		/// <summary>
		/// These three fields hold the values from the last GetProgress call. They are kept to
		/// assert that progress never goes backwards and to describe both calls when it does.
		/// </summary>
		int prevPercentage;

		int prevAccumulated;

		int prevNumberOfServices;

		private bool optimizeRanges;

		private readonly TimingParameters? specificTimingForRead;

		private ICommandControl commandControl;

		private static BothLogs log = new BothLogs(new DoubleLog(typeof (ReadNodeDataTask)));

		private bool abortOnAdapterError;

		internal ReadNodeDataTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, LevelSecurityData securities, int priority, bool abortOnError, bool abortOnAdapterError, Fingerprint fingerprint, bool optimizeRanges, ICommandControl commandControl, TimingParameters? specificTimingForRead = null)
			: base(priority)
		{
			this.appLayer = appLayer;
			this.sa = sa;
			this.Node = node;
			this.securities = securities;
			this.abortOnError = abortOnError;
			this.abortOnAdapterError = abortOnAdapterError;
			this.fingerprint = fingerprint;
			this.optimizeRanges = optimizeRanges;
			this.commandControl = commandControl;
			this.specificTimingForRead = specificTimingForRead;
		}

		public override void Execute()
		{
			if (!isInitiated)
			{
				// Initiate runs only once. A secured level first added after this point gets an
				// extended-session task but no matching default-session task.
				Initiate();
			}

			base.Execute();
		}

		private void Initiate()
		{
			// Only a session that was switched to extended needs switching back. With no secured
			// level, or when session control is skipped, no session tasks are added.
			if (extendedSessionTask != null)
			{
				AddDefaultSessionTask();
			}

			isInitiated = true;
		}

		public void AddMemoryRange(Tea2PlusMemoryRange memoryRange, byte accessLevel)
		{
			ReadSameAccessNodeDataTask task = CreateOrGetTask(accessLevel);
			if (task == null)
			{
				// A non-zero level with no matching securities entry gets no task. The read
				// therefore fails here, when it is added, rather than when it runs.
				throw log.Fatal(new SecurityDataMissingException(AccessOperation.ReadAddress, memoryRange.MemoryAddress, accessLevel, Node.MswPartnumber, Node.Id));
			}

			task.AddMemoryRange(memoryRange);
		}

		public void AddDataIdentifier(ushort did, int size, byte accessLevel)
		{
			ReadSameAccessNodeDataTask task = CreateOrGetTask(accessLevel);
			if (task == null)
			{
				throw log.Fatal(new SecurityDataMissingException(AccessOperation.ReadDid, did, accessLevel, Node.MswPartnumber, Node.Id));
			}

			task.AddDataIdentifier(did, size);
		}

		private void AddDefaultSessionTask()
		{
			diagnosticSessionTask = new CoordinatedSessionControlTask(appLayer, sa, Node.Id.PhysicalAddress, TAType.Physical, false, SessionType.DefaultSession, Priority);
			Add(diagnosticSessionTask);
		}

		private void AddExtendedSessionTask()
		{
			if (commandControl != null && commandControl.SkipDiagnosticSessionControl)
			{
				return;
			}
			extendedSessionTask = new CoordinatedSessionControlTask(appLayer, sa, Node.Id.PhysicalAddress, TAType.Physical, false, SessionType.ExtendedDiagnosticSession, Priority);
			Add(extendedSessionTask);
		}

		/// <summary>
		/// Returns the existing task for the level or creates a new one. Level 0 always gets null
		/// security data from GetSecurity and is accepted as an unsecured read. Any other level
		/// without security data returns null, so the caller throws.
		/// </summary>
		private ReadSameAccessNodeDataTask CreateOrGetTask(byte accessLevel)
		{
			ReadSameAccessNodeDataTask task = FindTask(accessLevel);
			if (task == null)
			{
				ISecurityData securityData = null;
				securityData = GetSecurity(accessLevel);
				if (securityData == null)
				{
					if (accessLevel != 0)
					{
						return null;
					}
				}
				else
				{
					  // The extended session is appended before the first secured read task is
					  // placed. Secured tasks are only ever inserted before other secured tasks or
					  // appended, so they all come after it.
					  if (extendedSessionTask == null)
					  {
					    AddExtendedSessionTask();
					  }
				}
				task = new ReadSameAccessNodeDataTask(appLayer, sa, Node, securityData, accessLevel, Priority, abortOnError, abortOnAdapterError, fingerprint, optimizeRanges, commandControl, specificTimingForRead);
				AddOrderedByAccessLevel(task);
			}
			return task;
		}

		/// <summary>
		/// Keeps the read tasks sorted by level. Example: adding level 0 and then level 2 gives
		/// [R0, Ext, R2], and then adding level 1 inserts it before R2, giving [R0, Ext, R1, R2].
		/// Level 0 always goes to the front, ahead of the session switch.
		/// </summary>
		private void AddOrderedByAccessLevel(ReadSameAccessNodeDataTask task)
		{
			if (task.AccessLevel == 0)
			{
				Insert(0, task);
				return;
			}

			foreach (ReadSameAccessNodeDataTask otherTask in this.TasksOfType<ReadSameAccessNodeDataTask>())
			{
				if (task.AccessLevel < otherTask.AccessLevel)
				{
					int pos = this.Tasks.IndexOf(otherTask);
					Insert(pos, task);
					return;
				}
			}

			Add(task);
		}

		private ISecurityData GetSecurity(byte accessLevel)
		{
			// Level 0 is never looked up, so it never runs a security access even when an entry
			// for it exists.
			if (accessLevel != 0 && securities != null && securities.Contains(accessLevel))
			{
				return securities[accessLevel];
			}

			return null;
		}

		private ReadSameAccessNodeDataTask FindTask(byte accessLevel)
		{
			foreach (ITask task in Tasks)
			{
				var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
				if (readSameAccessNodeDataTask != null && readSameAccessNodeDataTask.AccessLevel == accessLevel)
				{
					return readSameAccessNodeDataTask;
				}
			}
			return null;
		}

		internal ReadNodeDataResult GetResult()
		{
			ReadNodeDataResult readNodeDataResult = new ReadNodeDataResult();

			foreach (ITask task in Tasks)
			{
				var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
				if (readSameAccessNodeDataTask != null)
				{
					ReadNodeDataResult otherReadNodeDataResult = readSameAccessNodeDataTask.GetResult();
					AddExtendedSessionTaskException(readSameAccessNodeDataTask, otherReadNodeDataResult);
					readNodeDataResult.Append(otherReadNodeDataResult);
				}
			}
				
			return readNodeDataResult;
		}

		/// <summary>
		/// The extended-session failure is attached to secured levels only, because level 0 reads
		/// run without any session task of their own.
		/// </summary>
		private void AddExtendedSessionTaskException(ReadSameAccessNodeDataTask readTask, ReadNodeDataResult readNodeDataResult)
		{
			if (readTask.AccessLevel > 0 && extendedSessionTask != null && extendedSessionTask.State == TaskState.Failed)
			{
				readTask.AddErrorToResult(readNodeDataResult, extendedSessionTask.Exception);
			}
		}

		public override Progress GetProgress()
		{
			if (!isInitiated)
			{
				return new Progress(0);
			}

			int numberOfServiceTasks = 0;
			int accumulated = 0;
			foreach (ITask task in Tasks)
			{
				var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
				if (readSameAccessNodeDataTask != null)
				{
					numberOfServiceTasks += readSameAccessNodeDataTask.NumberOfServiceTasks;
					// Weights each child's percentage by its number of service tasks. Example:
					// level 0 with 3 services at 100% and level 2 with 1 service at 0% gives 300 /
					// 4 = 75.
					accumulated += task.GetProgress().Percentage * readSameAccessNodeDataTask.NumberOfServiceTasks;
				}
			}
			// With nothing to read, the task counts as done.
			if (numberOfServiceTasks == 0)
			{
				return new Progress(100);
			}

			Progress progress = new Progress(accumulated / numberOfServiceTasks);
			Check.Assert(log, prevPercentage <= progress.Percentage, "prev: {0} > current {1}. accumulated {2},{3} number {4},{5}", prevPercentage, progress.Percentage, prevAccumulated, accumulated, prevNumberOfServices, numberOfServiceTasks);
			prevPercentage = progress.Percentage;
			prevAccumulated = accumulated;
			prevNumberOfServices = numberOfServiceTasks;

			return progress;
		}

		public int NumberOfServiceTasks
		{
			get
			{
				int numberOfServiceTasks = 0;
				foreach (ITask task in Tasks)
				{
					var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
					if (readSameAccessNodeDataTask != null)
					{
						numberOfServiceTasks += readSameAccessNodeDataTask.NumberOfServiceTasks;
					}
				}
				return numberOfServiceTasks;
			}
		}

		public int NumberOfMemoryRangesTasks
		{
			get
			{
				int numberOfMemoryRangesTasks = 0;
				foreach (ITask task in Tasks)
				{
					var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
					if (readSameAccessNodeDataTask != null)
					{
						numberOfMemoryRangesTasks += readSameAccessNodeDataTask.NumberOfMemoryRangesTasks;
					}
				}
				return numberOfMemoryRangesTasks;
			}
		}

		public int NumberOfDataIdentifiersTasks
		{
			get
			{
				int numberOfDataIdentifiersTasks = 0;
				foreach (ITask task in Tasks)
				{
					var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
					if (readSameAccessNodeDataTask != null)
					{
						numberOfDataIdentifiersTasks += readSameAccessNodeDataTask.NumberOfDataIdentifiersTasks;
					}
				}
				return numberOfDataIdentifiersTasks;
			}
		}

		public override object PopProgressItems()
		{
			var readNodeDataResult = new ReadNodeDataResult();
			foreach (ITask task in Tasks)
			{
				var readSameAccessNodeDataTask = task as ReadSameAccessNodeDataTask;
				if (readSameAccessNodeDataTask != null)
				{
					readNodeDataResult.Append(readSameAccessNodeDataTask.PopProgressItems() as ReadNodeDataResult);
				}
			}
			return readNodeDataResult;
		}

		public Tea2PlusNode Node { get; }
	}
}
