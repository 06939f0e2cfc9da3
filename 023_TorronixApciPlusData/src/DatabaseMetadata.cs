/*
 * Holds a database's metadata collections and applies incremental patches to them through Merge.
 * Dictionary members are overwritten key by key, and most list members are replaced by key: base
 * entries matching a patch key are removed, then all patch entries are appended. Part numbers are
 * updated in place or given new Ids, and DatabaseStatuss is swapped out entirely. Patch objects
 * are inserted by reference, and parameters and new part numbers are modified during the merge.
 * Merge leaves RevisionID and the two HasSaved flags untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DatabaseMetadata
{
	/// <summary>
	/// Every collection starts empty, so a fresh instance can act as a base or as a patch. Merge
	/// can then read Count on, or enumerate, each collection without hitting null.
	/// </summary>
	public DatabaseMetadata()
	{
		RoutineDict = new Dictionary<string, Routine>();
		ParameterDict = new Dictionary<string, Parameter>();
		DiagnosticObjectGroups = new List<DiagnosticObjectGroup>();
		PartNumberDict = new Dictionary<string, PartNumber>();
		Hardwares = new List<Hardware>();
		FailureComponents = new List<FailureComponent>();
		FailureTypeBytes = new List<FailureTypeByte>();
		DTCStatusFlags = new List<DTCStatusFlag>();
		NodeNameFamilys = new List<NodeNameFamily>();
		NodeNameTypes = new List<NodeNameType>();
		MeasurementSystems = new List<MeasurementSystem>();
		PhysicalDimensions = new List<PhysicalDimension>();
		Enums = new List<Torronix.ApciPlus.Data.Enum>();
		Units = new List<Unit>();
		Formulas = new List<Formula>();
		UpdateInfos = new List<UpdateInfo>();
		DatabaseStatuss = new List<DatabaseStatus>();
		Assemblys = new List<Assembly>();
		GenericItemStorageDict = new Dictionary<int, GenericItemStorage>();
		SovdTextDict = new Dictionary<string, SovdTextStorage>();
		DTCFieldIdentifiers = new List<DTCFieldIdentifier>();
		DTCFlagIdentifiers = new List<DTCFlagIdentifier>();
	}

	public Dictionary<string, Routine> RoutineDict { get; set; }
	public Dictionary<string, Parameter> ParameterDict { get; set; }
	public List<DiagnosticObjectGroup> DiagnosticObjectGroups { get; set; }
	public Dictionary<string, PartNumber> PartNumberDict { get; set; }
	public List<Hardware> Hardwares { get; set; }
	public List<FailureComponent> FailureComponents { get; set; }
	public List<FailureTypeByte> FailureTypeBytes { get; set; }
	public List<DTCStatusFlag> DTCStatusFlags { get; set; }
	public List<NodeNameFamily> NodeNameFamilys { get; set; }
	public List<NodeNameType> NodeNameTypes { get; set; }
	public List<MeasurementSystem> MeasurementSystems { get; set; }
	public List<PhysicalDimension> PhysicalDimensions { get; set; }
	public List<Torronix.ApciPlus.Data.Enum> Enums { get; set; }
	public List<Unit> Units { get; set; }
	public List<Formula> Formulas { get; set; }
	public List<UpdateInfo> UpdateInfos { get; set; }
	public List<DatabaseStatus> DatabaseStatuss { get; set; }
	public List<Assembly> Assemblys { get; set; }
	public Dictionary<int, GenericItemStorage> GenericItemStorageDict { get; set; }
	public Dictionary<string, SovdTextStorage> SovdTextDict { get; set; }
	public List<DTCFieldIdentifier> DTCFieldIdentifiers { get; set; }
	public List<DTCFlagIdentifier> DTCFlagIdentifiers { get; set; }

	/// <summary>
	/// Part number Id allocation state. Once _useIncrementer is true, each new part number takes
	/// the next value of _incrementer. Merge never resets either field, so the sequence carries on
	/// across successive merges on the same instance.
	/// </summary>
	internal bool _useIncrementer = false;
	private int _incrementer = 0;

	public ulong RevisionID { get; set; }

	public bool HasSavedWithSplitParameterDefinitions { get; set; }

	public bool HasSavedRamOptimizations { get; set; }

	/// <summary>
	/// A list member is only touched when the patch's list is non-empty, so an empty patch list
	/// never clears base data. Each block reads and writes only its own collection.
	/// </summary>
	public void Merge(DatabaseMetadata patch)
	{
		foreach (var kvp in patch.RoutineDict)
		{
			RoutineDict[kvp.Key] = kvp.Value;
		}
		foreach (var kvp in patch.ParameterDict)
		{
			// Each incoming parameter object is flagged IncludedInPatch before it replaces or adds
			// the entry. Base parameters absent from the patch keep whatever flag they already
			// had.
			kvp.Value.IncludedInPatch = true;
			ParameterDict[kvp.Key] = kvp.Value;
		}
		if (patch.DiagnosticObjectGroups.Count > 0)
		{
			// Matching goes by Id: every base group sharing an Id with any patch group is removed,
			// then all patch groups are appended. Duplicates inside the patch therefore all
			// survive, and replaced entries move to the end of the list. Matches are gathered
			// first because removing from a List while enumerating a Where over it throws
			// InvalidOperationException. The same pattern repeats for the lists below with their
			// own keys.
			var ids = patch.DiagnosticObjectGroups.Select(p => p.Id).ToList();
			var itemsToRemove = new List<DiagnosticObjectGroup>();
			foreach (var item in DiagnosticObjectGroups.Where(p => ids.Contains(p.Id)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				DiagnosticObjectGroups.Remove(item);
			}
			DiagnosticObjectGroups.AddRange(patch.DiagnosticObjectGroups);
		}

		foreach (var kvp in patch.PartNumberDict)
		{
			// An existing part number keeps its object, its Id and its other fields; only
			// CaptionId, DefaultCaption and ModuleType are copied from the patch.
			if (PartNumberDict.TryGetValue(kvp.Key, out var existing))
			{
				existing.CaptionId = kvp.Value.CaptionId;
				existing.DefaultCaption = kvp.Value.DefaultCaption;
				existing.ModuleType = kvp.Value.ModuleType;
			}
			else
			{
				// Adding to an empty dictionary switches straight to sequential Ids, with the
				// counter set to 1 before the increment below.
				if (PartNumberDict.Count == 0)
				{
					_useIncrementer = true;
					_incrementer = 1;
				}
				if (_useIncrementer)
				{
					_incrementer++;
					// This overwrites the patch object's own Id. That same object is what gets
					// stored, so the patch sees the new Id too.
					kvp.Value.Id = _incrementer;
				}
				else
				{
					// Reached only for the first new part number when the dictionary already held
					// entries and the counter was not yet active. The highest existing Id plus one
					// is used, then the counter takes over. Example: existing Ids 3 and 7 give the
					// first new entry Id 8 and the next new one Id 9.
					var maxId = 0;
					foreach (var item in PartNumberDict.Values)
					{
						if (item.Id > maxId)
						{
							maxId = item.Id;
						}
					}
					_incrementer = maxId + 1;
					kvp.Value.Id = _incrementer;
					_useIncrementer = true;
				}
				PartNumberDict.Add(kvp.Key, kvp.Value);
			}
		}
		if (patch.Hardwares.Count > 0)
		{
			// Hardware is matched on the PartNumberValue string, not on PartNumberFk.
			var pns = patch.Hardwares.Select(p => p.PartNumberValue).ToList();
			var itemsToRemove = new List<Hardware>();
			foreach (var item in Hardwares.Where(p => pns.Contains(p.PartNumberValue)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				Hardwares.Remove(item);
			}
			Hardwares.AddRange(patch.Hardwares);
		}
		if (patch.FailureComponents.Count > 0)
		{
			var ids = patch.FailureComponents.Select(p => p.DiagnosticObjectId).ToList();
			var itemsToRemove = new List<FailureComponent>();
			foreach (var item in FailureComponents.Where(p => ids.Contains(p.DiagnosticObjectId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				FailureComponents.Remove(item);
			}
			FailureComponents.AddRange(patch.FailureComponents);
		}
		if (patch.FailureTypeBytes.Count > 0)
		{
			var ids = patch.FailureTypeBytes.Select(p => p.Value).ToList();
			var itemsToRemove = new List<FailureTypeByte>();
			foreach (var item in FailureTypeBytes.Where(p => ids.Contains(p.Value)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				FailureTypeBytes.Remove(item);
			}
			FailureTypeBytes.AddRange(patch.FailureTypeBytes);
		}
		if (patch.DTCStatusFlags.Count > 0)
		{
			var ids = patch.DTCStatusFlags.Select(p => p.Bit).ToList();
			var itemsToRemove = new List<DTCStatusFlag>();
			foreach (var item in DTCStatusFlags.Where(p => ids.Contains(p.Bit)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				DTCStatusFlags.Remove(item);
			}
			DTCStatusFlags.AddRange(patch.DTCStatusFlags);
		}
		if (patch.NodeNameFamilys.Count > 0)
		{
			var ids = patch.NodeNameFamilys.Select(p => p.Value).ToList();
			var itemsToRemove = new List<NodeNameFamily>();
			foreach (var item in NodeNameFamilys.Where(p => ids.Contains(p.Value)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				NodeNameFamilys.Remove(item);
			}
			NodeNameFamilys.AddRange(patch.NodeNameFamilys);
		}
		if (patch.NodeNameTypes.Count > 0)
		{
			// Value and Family are joined with an underscore into one string key. For example,
			// Value X with Family Y matches on "X_Y", and a base entry is removed only when a
			// patch entry yields the same joined text.
			var ids = patch.NodeNameTypes.Select(p => p.Value + "_" + p.Family).ToList();
			var itemsToRemove = new List<NodeNameType>();
			foreach (var item in NodeNameTypes.Where(p => ids.Contains(p.Value + "_" + p.Family)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				NodeNameTypes.Remove(item);
			}
			NodeNameTypes.AddRange(patch.NodeNameTypes);
		}
		if (patch.MeasurementSystems.Count > 0)
		{
			var ids = patch.MeasurementSystems.Select(p => p.GlobalId).ToList();
			var itemsToRemove = new List<MeasurementSystem>();
			foreach (var item in MeasurementSystems.Where(p => ids.Contains(p.GlobalId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				MeasurementSystems.Remove(item);
			}
			MeasurementSystems.AddRange(patch.MeasurementSystems);
		}
		if (patch.PhysicalDimensions.Count > 0)
		{
			var ids = patch.PhysicalDimensions.Select(p => p.GlobalId).ToList();
			var itemsToRemove = new List<PhysicalDimension>();
			foreach (var item in PhysicalDimensions.Where(p => ids.Contains(p.GlobalId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				PhysicalDimensions.Remove(item);
			}
			PhysicalDimensions.AddRange(patch.PhysicalDimensions);
		}
		if (patch.Enums.Count > 0)
		{
			var ids = patch.Enums.Select(p => p.GlobalId).ToList();
			var itemsToRemove = new List<Torronix.ApciPlus.Data.Enum>();
			foreach (var item in Enums.Where(p => ids.Contains(p.GlobalId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				Enums.Remove(item);
			}
			Enums.AddRange(patch.Enums);
		}
		if (patch.Units.Count > 0)
		{
			var ids = patch.Units.Select(p => p.GlobalId).ToList();
			var itemsToRemove = new List<Unit>();
			foreach (var item in Units.Where(p => ids.Contains(p.GlobalId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				Units.Remove(item);
			}
			Units.AddRange(patch.Units);
		}
		if (patch.Formulas.Count > 0)
		{
			var ids = patch.Formulas.Select(p => p.GlobalId).ToList();
			var itemsToRemove = new List<Formula>();
			foreach (var item in Formulas.Where(p => ids.Contains(p.GlobalId)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				Formulas.Remove(item);
			}
			Formulas.AddRange(patch.Formulas);
		}
		if (patch.UpdateInfos.Count > 0)
		{
			// Update infos are matched on UpdateDate, so one patch entry removes every base entry
			// with an equal date.
			var ids = patch.UpdateInfos.Select(p => p.UpdateDate).ToList();
			var itemsToRemove = new List<UpdateInfo>();
			foreach (var item in UpdateInfos.Where(p => ids.Contains(p.UpdateDate)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				UpdateInfos.Remove(item);
			}
			UpdateInfos.AddRange(patch.UpdateInfos);
		}
		if (patch.DatabaseStatuss.Count > 0)
		{
			// Unlike the other lists, any non-empty patch removes every existing status whatever
			// its content. ToList takes a snapshot so that removing inside the loop does not break
			// enumeration.
			foreach (var item in DatabaseStatuss.ToList())
			{
				DatabaseStatuss.Remove(item);
			}
			DatabaseStatuss.AddRange(patch.DatabaseStatuss);
		}
		if (patch.Assemblys.Count > 0)
		{
			var ids = patch.Assemblys.Select(p => p.AssemblyPartnumber).ToList();
			var itemsToRemove = new List<Assembly>();
			foreach (var item in Assemblys.Where(p => ids.Contains(p.AssemblyPartnumber)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				Assemblys.Remove(item);
			}
			Assemblys.AddRange(patch.Assemblys);
		}
		// Generic items and SOVD texts are overwritten by dictionary key, the same way as
		// routines.
		foreach (var kvp in patch.GenericItemStorageDict)
		{
			GenericItemStorageDict[kvp.Key] = kvp.Value;
		}
		foreach (var kvp in patch.SovdTextDict)
		{
			SovdTextDict[kvp.Key] = kvp.Value;
		}
		// A replacing field identifier brings its own nested text and flag lists from the patch.
		// The separate DTCFlagIdentifiers list below is merged independently by its own Id.
		if (patch.DTCFieldIdentifiers.Count > 0)
		{
			var ids = patch.DTCFieldIdentifiers.Select(p => p.Id).ToList();
			var itemsToRemove = new List<DTCFieldIdentifier>();
			foreach (var item in DTCFieldIdentifiers.Where(p => ids.Contains(p.Id)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				DTCFieldIdentifiers.Remove(item);
			}
			DTCFieldIdentifiers.AddRange(patch.DTCFieldIdentifiers);
		}
		if (patch.DTCFlagIdentifiers.Count > 0)
		{
			var ids = patch.DTCFlagIdentifiers.Select(p => p.Id).ToList();
			var itemsToRemove = new List<DTCFlagIdentifier>();
			foreach (var item in DTCFlagIdentifiers.Where(p => ids.Contains(p.Id)))
			{
				itemsToRemove.Add(item);
			}
			foreach (var item in itemsToRemove)
			{
				DTCFlagIdentifiers.Remove(item);
			}
			DTCFlagIdentifiers.AddRange(patch.DTCFlagIdentifiers);
		}
	}
}
