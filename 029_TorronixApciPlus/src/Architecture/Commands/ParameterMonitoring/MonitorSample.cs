/*
 * One monitoring reading: either a value or an error, each with a timestamp in the caller's unit.
 */
using System;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
	public class MonitorSample
	{
		public readonly IValueRecord Value;
		public readonly UInt64 TimeStamp;
		public readonly Exception? Error;

		/// <summary>
		/// Each constructor sets only one of Value and Error, so HasValue and HasError tell which
		/// kind of sample this is.
		/// </summary>
		public MonitorSample(IValueRecord value, UInt64 timeStamp)
		{
			this.Value = value;
			this.TimeStamp = timeStamp;
		}

		public MonitorSample(Exception error, UInt64 timeStamp)
		{
			this.Error = error;
			this.TimeStamp = timeStamp;
		}

		public bool HasValue()
		{
			return this.Value != null;
		}

		public bool HasError()
		{
			return this.Error != null;
		}
	}
}
