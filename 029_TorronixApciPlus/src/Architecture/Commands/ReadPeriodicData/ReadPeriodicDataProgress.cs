/*
 * Lets two named assemblies see internal members and declares an empty internal class. It defines
 * a sample type that holds a timestamp, a one-byte Dddid and a data record. It also defines a
 * progress report that carries a percentage with a list of such samples, and all of these values
 * are set only at construction.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Torronix.ApciPlus.Workbench")]
[assembly: InternalsVisibleTo("Torronix.ApciPlus.Factory")]

namespace Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData
{
	using System;
	using System.Collections.Generic;
	using Torronix.ApciPlus.Architecture;

	internal class NamespaceDoc
	{
		[CLSCompliant(false)]
		public NamespaceDoc()
		{
		}
	}

	/// <summary>
	/// Immutable after construction apart from the contents of DataRecord, which is a shared array.
	/// </summary>
	public class PeriodicDataSample
	{
		public PeriodicDataSample(uint timeStamp, byte dddid, byte[] dataRecord)
		{
			this.TimeStamp = timeStamp;
			this.Dddid = dddid;
			// Keeps the caller's array itself, so later writes to it by the caller change this
			// sample's data.
			this.DataRecord = dataRecord;
		}

		public byte[] DataRecord { get; }
		public byte Dddid { get; }
		public uint TimeStamp { get; }
	}

	public class ReadPeriodicDataProgress : IProgressReport
	{
		public int ProgressPercentage { get; }
		public List<PeriodicDataSample> ProgressItems { get; }

		internal ReadPeriodicDataProgress(List<PeriodicDataSample> progressItems, int progressPercentage)
		{
			this.ProgressPercentage = progressPercentage;
			// The list is kept by reference, so items the producer adds later also show through
			// this report.
			this.ProgressItems = progressItems;
		}
	}
}
