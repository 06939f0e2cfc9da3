/*
 * Records the samples seen for one parameter while it is monitored. Internal callers push values
 * or errors through the AddSample overloads, and each overload reports whether the sample was
 * stored. A sample is stored when it differs from the last stored one, or on every call if forced.
 * Unless the full history is kept, the list is cleared first so it holds only the latest change.
 * The DateTime overloads turn timestamps into milliseconds since the first timestamp seen, while
 * the ulong overloads store the timestamp as given. Most mutations and the latest-sample reads run
 * under one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
	public class ParameterHistory : IParameterHistory
	{
		/// <summary>
		/// When true, every AddSample call stores its sample, even one equal to the previous
		/// sample.
		/// </summary>
		private readonly bool alwaysReportProgress;
		/// <summary>
		/// When false, each stored sample replaces the list's contents, so ChangedValues holds at
		/// most one entry.
		/// </summary>
		private readonly bool reportCompleteHistoryOnCompletion;
		private System.DateTime startTime;
		/// <summary>
		/// Separate flag because DateTime has no null value to mark an unset start time.
		/// </summary>
		private bool startTimeSet = false;
		private MonitorSample? mostRecentOkSample = null;
		readonly Lock syncObject = new Lock();
		public List<MonitorSample> ChangedValues { get; } = [];

		internal ParameterHistory(IParameter parameter, bool alwaysReportProgress, bool reportCompleteHistoryOnCompletion)
		{
			this.alwaysReportProgress = alwaysReportProgress;
			this.reportCompleteHistoryOnCompletion = reportCompleteHistoryOnCompletion;
			this.Parameter = parameter;
		}

		public MonitorSample this[int index] => this.ChangedValues[index];
		public int Count => this.ChangedValues.Count;
		public IParameter Parameter { get; private set; }
		public MonitorSample LatestChange
		{
			get
			{
				using Lock.Scope scope = syncObject.EnterScope();
				// Enumerable.Last throws InvalidOperationException while no sample has been stored
				// yet.
				return this.ChangedValues.Last();
			}
		}
		public MonitorSample? MostRecentOkSample
		{
			get
			{
				using Lock.Scope scope = syncObject.EnterScope();
				return this.mostRecentOkSample;
			}
			private set
			{
				using Lock.Scope scope = syncObject.EnterScope();
				this.mostRecentOkSample = value;
			}
		}

		public DateTime GetStartTime()
		{
			return this.startTime;
		}

		internal bool AddSample(IValueRecord value, DateTime timeStamp)
		{
			using Lock.Scope scope = syncObject.EnterScope();

			// Runs before the offset is computed, so the first sample ever added gets offset 0.
			// With a first call at 10:00:00.000 and a later one at 10:00:01.500, the stored
			// timestamps are 0 and 1500.
			this.SetStartTime(timeStamp);
			// If a timestamp is more than half a millisecond earlier than the start time, the span
			// is negative and Convert.ToUInt64 throws an OverflowException.
			MonitorSample newSample = new MonitorSample(value, Convert.ToUInt64(timeStamp.Subtract(this.startTime).TotalMilliseconds));
			// Updated before the change test, so it tracks every value passed in, including
			// duplicates that are not stored.
			this.MostRecentOkSample = newSample;

			// A value counts as a change when the list is empty, when the last entry is an error
			// (its Value is null), or when Equals says the value differs. For the values 5, 5, 7
			// with forcing off, the first 5 and the 7 are stored and the second 5 is skipped.
			if (this.alwaysReportProgress ||
				this.ChangedValues.Count == 0 ||
				this.ChangedValues.Last().Value == null || !this.ChangedValues.Last().Value!.Equals(value))
			{
				if (!this.reportCompleteHistoryOnCompletion)
				{
					this.ChangedValues.Clear();
				}
				this.ChangedValues.Add(newSample);
				return true;
			}
			return false;
		}

		internal bool AddSample(IValueRecord value, ulong timeStamp)
		{
			using Lock.Scope scope = syncObject.EnterScope();

			// The timestamp is stored exactly as passed, and the start time is neither read nor
			// set.
			MonitorSample newSample = new MonitorSample(value, timeStamp);
			this.MostRecentOkSample = newSample;

			if (this.alwaysReportProgress ||
				this.ChangedValues.Count == 0 ||
				this.ChangedValues.Last().Value == null || !this.ChangedValues.Last().Value!.Equals(value))
			{
				if (!this.reportCompleteHistoryOnCompletion)
				{
					this.ChangedValues.Clear();
				}
				this.ChangedValues.Add(newSample);
				return true;
			}
			return false;
		}


		internal bool AddSample(Exception ex, DateTime timeStamp)
		{
			using Lock.Scope scope = syncObject.EnterScope();

			// Errors are compared by message text only. A last entry that holds a value has a null
			// Error and so counts as a change. This path never touches MostRecentOkSample.
			if (this.alwaysReportProgress ||
				this.ChangedValues.Count == 0 ||
				this.ChangedValues.Last().Error == null || !this.ChangedValues.Last().Error!.Message.Equals(ex.Message))
			{
				// Unlike the value overload, the start time is fixed here only when the error is
				// actually stored.
				this.SetStartTime(timeStamp);

				if (!this.reportCompleteHistoryOnCompletion)
				{
					this.ChangedValues.Clear();
				}
				this.ChangedValues.Add(new MonitorSample(ex, Convert.ToUInt64(timeStamp.Subtract(this.startTime).TotalMilliseconds)));
				return true;
			}
			return false;
		}

		internal bool AddSample(Exception ex, ulong timeStamp)
		{
			using Lock.Scope scope = syncObject.EnterScope();

			if (this.alwaysReportProgress ||
				this.ChangedValues.Count == 0 ||
				this.ChangedValues.Last().Error == null || !this.ChangedValues.Last().Error!.Message.Equals(ex.Message))
			{
				if (!this.reportCompleteHistoryOnCompletion)
				{
					this.ChangedValues.Clear();
				}
				this.ChangedValues.Add(new MonitorSample(ex, timeStamp));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the first call takes effect, and every later call leaves the start time unchanged.
		/// </summary>
		internal void SetStartTime(DateTime timeStamp)
		{
			if (!this.startTimeSet)
			{
				this.startTime = timeStamp;
				this.startTimeSet = true;
			}
		}

		/// <summary>
		/// Enumerates the live list, so a sample added while a caller is still iterating makes
		/// List's enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerator<MonitorSample> GetEnumerator()
		{
			return this.ChangedValues.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
