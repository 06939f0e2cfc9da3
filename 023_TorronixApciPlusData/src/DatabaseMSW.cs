/*
 * Holds MainSoftware entries in a thread-safe dictionary keyed by string. Merge copies each patch
 * entry over this one's by key, so patch values win and keys missing from the patch remain.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DatabaseMsw
{
	public DatabaseMsw()
	{
		MainSoftwareDict = new ConcurrentDictionary<string, MainSoftware>();
	}

	public ConcurrentDictionary<string, MainSoftware> MainSoftwareDict { get; set; }
	/// <summary>
	/// Static, so one lock object is shared by every DatabaseMsw instance.
	/// </summary>
	public static readonly Lock MainSoftwareLock = new();

	public void Merge(DatabaseMsw patch)
	{
		foreach (var kvp in patch.MainSoftwareDict)
		{
			MainSoftwareDict[kvp.Key] = kvp.Value;
		}
	}
}
