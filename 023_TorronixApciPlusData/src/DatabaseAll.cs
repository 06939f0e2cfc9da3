/*
 * Holds a loaded diagnostic database made of caption, metadata and main-software parts, and builds
 * the cross-reference tables that lookups need after loading. RefreshStuff runs the rebuild in a
 * required order: parameter min/max relations, then parameter-to-group links, then the software-id
 * map, then per-software linking of parameters, routines and failure components back to the
 * metadata dictionaries. Part numbers resolve from PartNumberDict first and fall back to the
 * context's PartnumberCTree when one exists. Unresolvable codes are logged and collected in
 * _missingParameterCodes rather than stopping the rebuild.
 */
using System.Collections.Concurrent;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data;

[Serializable()]
internal class DatabaseAll
{
    /// <summary>
    /// Shared with DatabaseCaption and read for PartnumberCTree, CachedDatabaseAll and
    /// Tea2PlusData; RefreshStuff's final step uses this field, not its own parameter.
    /// </summary>
    private TEACoreContextClass TEACoreContext;

    public DatabaseCaption DatabaseCaption { get; set; }
    public DatabaseMetadata DatabaseMetadata { get; set; }
    public DatabaseMsw DatabaseMsw { get; set; }

    /// <summary>
    /// Keyed by parameter code; a relation appears under both its Less and its Greater code, so one
    /// lookup finds every bound a parameter takes part in from either side.
    /// </summary>
    public Dictionary<string, List<ParameterRelation>>? ParameterRelations;
    public List<ParameterRelation>? AllParameterRelations;

    internal Dictionary<string, DiagnosticObjectGroup> DiagnosticObjectGroups;
    /// <summary>
    /// Rebuilt from AllDoidToDiagnosticObjectGroups and keyed by parameter code; only links whose
    /// group exists in DiagnosticObjectGroups are present.
    /// </summary>
    internal Dictionary<string, List<DoidToDiagnosticObjectGroup>> DoidToDiagnosticObjectGroups;
    internal List<DoidToDiagnosticObjectGroup> AllDoidToDiagnosticObjectGroups;

    /// <summary>
    /// Keyed by PartNumberFk, and null until RefreshMswLookups runs.
    /// </summary>
    public ConcurrentDictionary<int, MainSoftware>? MswIdToMsw;

    /// <summary>
    /// Tries the metadata dictionary first; only on a miss does it ask the tree, stamping the
    /// queried string into Value of the tree's result. It returns null when both miss or when no
    /// tree exists.
    /// </summary>
    public PartNumber? GetPartnumber(string partNumber)
    {
        if (DatabaseMetadata.PartNumberDict.TryGetValue(partNumber, out var exisitingPartnumber))
        {
            return exisitingPartnumber;
        }
        else if (TEACoreContext.PartnumberCTree == null)
        {
            return null;
        }
        else
        {
            var newPartnumber = TEACoreContext.PartnumberCTree.Get(partNumber);
            if (newPartnumber != null) newPartnumber.Value = partNumber;
            return newPartnumber;
        }
    }

    /// <summary>
    /// Uses the same two-step lookup as GetPartnumber, so both agree on what exists.
    /// </summary>
    public bool ContainsPartnumber(string partNumber)
    {
        if (DatabaseMetadata.PartNumberDict.ContainsKey(partNumber))
            return true;
        else if (TEACoreContext.PartnumberCTree == null)
        {
            return false;
        }
        else
        {
            return TEACoreContext.PartnumberCTree.Get(partNumber) != null;
        }
    }

    /// <summary>
    /// Replaces both relation collections rather than adding to them, so repeated calls do not
    /// duplicate entries.
    /// </summary>
    public void FixRelations()
    {
        AllParameterRelations = new List<ParameterRelation>();
        ParameterRelations = new Dictionary<string, List<ParameterRelation>>();

        foreach (var parameter in DatabaseMetadata.ParameterDict.Values)
        {
            // A max reference makes this parameter the Less side: parameter A with MaxParameterRef
            // B gives A < B, filed under both A and B.
            if (!string.IsNullOrEmpty(parameter.MaxParameterRef))
            {
                var less = parameter.ParameterCode;
                var greater = parameter.MaxParameterRef;

                var relation = new ParameterRelation() { Less = less, Greater = greater };

                AllParameterRelations.Add(relation);

                if (!ParameterRelations.TryGetValue(relation.Greater, out var greaterRelations))
                {
                    greaterRelations = new List<ParameterRelation>();
                    ParameterRelations.Add(relation.Greater, greaterRelations);
                }

                if (!ParameterRelations.TryGetValue(relation.Less, out var lessRelations))
                {
                    lessRelations = new List<ParameterRelation>();
                    ParameterRelations.Add(relation.Less, lessRelations);
                }

                greaterRelations.Add(relation);
                lessRelations.Add(relation);
            }

            // A min reference makes this parameter the Greater side: parameter C with
            // MinParameterRef A gives A < C, so A's list now holds both A < B and A < C.
            if (!string.IsNullOrEmpty(parameter.MinParameterRef))
            {
                var less = parameter.MinParameterRef;
                var greater = parameter.ParameterCode;

                var relation = new ParameterRelation() { Less = less, Greater = greater };

                AllParameterRelations.Add(relation);

                if (!ParameterRelations.TryGetValue(relation.Greater, out var greaterRelations))
                {
                    greaterRelations = new List<ParameterRelation>();
                    ParameterRelations.Add(relation.Greater, greaterRelations);
                }

                if (!ParameterRelations.TryGetValue(relation.Less, out var lessRelations))
                {
                    lessRelations = new List<ParameterRelation>();
                    ParameterRelations.Add(relation.Less, lessRelations);
                }

                greaterRelations.Add(relation);
                lessRelations.Add(relation);
            }
        }

        // Gives every routine a non-null ExecutionStatus list so later code can iterate it without
        // null checks.
        foreach (var diagnosticObject in DatabaseMetadata.RoutineDict.Values)
        {
            if (diagnosticObject.ExecutionStatus == null)
                diagnosticObject.ExecutionStatus = new List<ExecutionStatus>();
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if two groups share an Id.
    /// </summary>
    internal void RepopulateObjectGroups(TEACoreContextClass TEACoreContext)
    {
        DoidToDiagnosticObjectGroups = new Dictionary<string, List<DoidToDiagnosticObjectGroup>>();

        DiagnosticObjectGroups = new Dictionary<string, DiagnosticObjectGroup>();
        foreach (var dog in DatabaseMetadata.DiagnosticObjectGroups.ToArray())
        {
            DiagnosticObjectGroups.Add(dog.Id, dog);
        }

        AllDoidToDiagnosticObjectGroups = new List<DoidToDiagnosticObjectGroup>();

        foreach (var diagnosticObject in DatabaseMetadata.ParameterDict.Values)
        {
            var localDiagnosticObject = diagnosticObject;
            // Writes an empty list back onto the parameter, so afterwards no parameter has a null
            // group list.
            localDiagnosticObject.DiagnosticObjectGroupIds ??= new List<string>();

            // A group id listed twice on one parameter produces two identical link rows.
            foreach (var dogId in diagnosticObject.DiagnosticObjectGroupIds)
            {
                if (!DiagnosticObjectGroups.ContainsKey(dogId))
                {
                    TeaCoreLogger.CloudLog.Log("Parameter has DOG that doesn't exist: " + diagnosticObject.ParameterCode + ", dog: " + dogId);
                }
                else
                {
                    AllDoidToDiagnosticObjectGroups.Add(
                        new DoidToDiagnosticObjectGroup() { DiagnosticObjectIdFk = diagnosticObject.ParameterCode, DiagnosticObjectGroupIdFk = dogId });

                }
            }
        }

        // Groups the flat link list by parameter code; a parameter with no valid groups gets no
        // key at all.
        foreach (var diagnosticObjectGroup in AllDoidToDiagnosticObjectGroups.ToArray())
        {
            if (!DoidToDiagnosticObjectGroups.TryGetValue(diagnosticObjectGroup.DiagnosticObjectIdFk, out var exisitingDiagnosticObjectGroup))
            {
                exisitingDiagnosticObjectGroup = new List<DoidToDiagnosticObjectGroup>();
                DoidToDiagnosticObjectGroups.Add(diagnosticObjectGroup.DiagnosticObjectIdFk, exisitingDiagnosticObjectGroup);
            }

            exisitingDiagnosticObjectGroup.Add(diagnosticObjectGroup);
        }
    }

    /// <summary>
    /// TryAdd keeps the first software for a repeated PartNumberFk and silently skips later ones.
    /// </summary>
    public void RefreshMswLookups()
    {
        MswIdToMsw = new ConcurrentDictionary<int, MainSoftware>();

        foreach (var kvp in DatabaseMsw.MainSoftwareDict)
        {
            MswIdToMsw.TryAdd(kvp.Value.PartNumberFk, kvp.Value);
        }
    }

    public void ClearMsw()
    {
        DatabaseMsw.MainSoftwareDict.Clear();
        MswIdToMsw?.Clear();
    }

    /// <summary>
    /// Links one software entry to metadata, and needs RefreshMswLookups first because it writes
    /// into MswIdToMsw.
    /// </summary>
    public void RefreshMsw(string partnumber)
    {
        TeaCoreLogger.CloudLog.Log("RefreshMsw, start: " + partnumber);
        // Only the first eight characters key the software dictionary, e.g. "12345678AB" becomes
        // "12345678"; a shorter string makes Substring throw ArgumentOutOfRangeException.
        var mswPartNumberValue = partnumber.Substring(0, 8);

        // The dictionary indexer throws KeyNotFoundException when the prefix has no entry.
        var msw = DatabaseMsw.MainSoftwareDict[mswPartNumberValue];
        TeaCoreLogger.CloudLog.Log("msw: " + msw.PartNumberFk.ToString());

        // Without a tree the part number comes from CachedDatabaseAll's metadata using the
        // eight-character key; with a tree the full string is passed to Get.
        if (TEACoreContext.PartnumberCTree == null)
            msw.PartNumber = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.PartNumberDict[mswPartNumberValue];
        else
            msw.PartNumber = TEACoreContext.PartnumberCTree.Get(partnumber);

        // The looked-up object then has its Id and Value overwritten; a null result from either
        // lookup throws NullReferenceException here.
        msw.PartNumber.Id = msw.PartNumberFk;
        msw.PartNumber.Value = mswPartNumberValue;

        // The indexer overwrites whatever RefreshMswLookups stored for this id.
        MswIdToMsw[msw.PartNumberFk] = msw;
        if (msw.MswToParameters != null)
        {
            foreach (var mtp in msw.MswToParameters)
            {
                mtp.MainSoftware = msw;
                mtp.MainSoftwarePartNumberFk = msw.PartNumberFk;
                // A missing parameter code throws KeyNotFoundException, which is logged and
                // recorded; the row keeps its previous Parameter value and processing continues.
                try
                {
                    mtp.Parameter = DatabaseMetadata.ParameterDict[mtp.ParameterCodeFk];
                }
                catch (Exception)
                {
                    TeaCoreLogger.CloudLog.Log("Missing DOID: " + mtp.ParameterCodeFk);
                    if (!_missingParameterCodes.Contains(mtp.ParameterCodeFk))
                    {
                        _missingParameterCodes.Add(mtp.ParameterCodeFk);
                    }
                }

                // These per-software overrides run after the lookup, so they apply even when the
                // parameter was missing; each replaces the whole position list with one NodeName
                // built from the row's NodeFamily.
                if (msw.PartNumberValue == "19999999" && mtp.ParameterCodeFk == "P1AFR")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 1, 1) };

                if (msw.PartNumberValue == "19999999" && mtp.ParameterCodeFk == "P2AFR")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 1, 2) };

                if (msw.PartNumberValue == "19999998" && mtp.ParameterCodeFk == "P1AFR")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 1, 0) };

                if (msw.PartNumberValue == "19999998" && mtp.ParameterCodeFk == "P2AFR")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 2, 0) };

                if (msw.PartNumberValue == "19999998" && mtp.ParameterCodeFk == "P10S8")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 1, 0) };

                if (msw.PartNumberValue == "19999998" && mtp.ParameterCodeFk == "P20S8")
                    mtp.NodeTypesAndNodePositions = new List<NodeName>() { new NodeName(mtp.NodeFamily, 2, 0) };
            }
        }

        if (msw.MswToRoutines != null)
        {
            foreach (var mtr in msw.MswToRoutines)
            {
                mtr.MainSoftwarePartNumberFk = msw.PartNumberFk;
                mtr.MainSoftware = msw;
                try
                {
                    mtr.Routine = DatabaseMetadata.RoutineDict[mtr.DiagnosticObjectIdFk];
                }
                catch (Exception)
                {
                    TeaCoreLogger.CloudLog.Log("Missing DOID: " + mtr.DiagnosticObjectIdFk);
                    if (!_missingParameterCodes.Contains(mtr.DiagnosticObjectIdFk))
                    {
                        _missingParameterCodes.Add(mtr.DiagnosticObjectIdFk);
                    }
                }
            }
        }

        if (msw.MswToFailureComponents != null)
        {
            foreach (var mfc in msw.MswToFailureComponents)
            {
                mfc.MainSoftwarePartNumberFk = msw.PartNumberFk;
                mfc.MainSoftware = msw;
                try
                {
                    // Single throws on zero matches and also on more than one, so a duplicated
                    // failure component is logged and recorded as missing too.
                    mfc.FailureComponent = DatabaseMetadata.FailureComponents.Single(p => p.DiagnosticObjectId == mfc.DiagnosticObjectIdFk);
                }
                catch (Exception)
                {
                    TeaCoreLogger.CloudLog.Log("Missing DOID: " + mfc.DiagnosticObjectIdFk);
                    if (!_missingParameterCodes.Contains(mfc.DiagnosticObjectIdFk))
                    {
                        _missingParameterCodes.Add(mfc.DiagnosticObjectIdFk);
                    }
                }
            }
        }

        // The four DTC info lists only receive the owning software's key; nothing else is linked
        // for them.
        if (msw.DTCImplementationInfoFlags != null)
        {
            foreach (var element in msw.DTCImplementationInfoFlags)
            {
                element.MainSoftwarePartNumberFk = msw.PartNumberFk;
            }
        }

        if (msw.DTCImplementationInfoTexts != null)
        {
            foreach (var element in msw.DTCImplementationInfoTexts)
            {
                element.MainSoftwarePartNumberFk = msw.PartNumberFk;
            }
        }

        if (msw.DTCImplementationInfoSymptoms != null)
        {
            foreach (var element in msw.DTCImplementationInfoSymptoms)
            {
                element.MainSoftwarePartNumberFk = msw.PartNumberFk;
            }
        }

        if (msw.DTCImplementationInfoRootCauses != null)
        {
            foreach (var element in msw.DTCImplementationInfoRootCauses)
            {
                element.MainSoftwarePartNumberFk = msw.PartNumberFk;
            }
        }
    }

    /// <summary>
    /// Shared by parameter, routine and failure-component lookups; Contains keeps each code once,
    /// and nothing shown clears it, so it accumulates across refreshes.
    /// </summary>
    public List<string> _missingParameterCodes = new List<string>();

    /// <summary>
    /// The order matters: relations and groups depend only on metadata, but RefreshMsw writes into
    /// the map that RefreshMswLookups creates, so the lookups step must run before the loop.
    /// </summary>
    public void RefreshStuff(TEACoreContextClass TEACoreContext)
    {
        TeaCoreLogger.CloudLog.Log("RefreshStuff.1");
        FixRelations();
        TeaCoreLogger.CloudLog.Log("RefreshStuff.2");
        RepopulateObjectGroups(TEACoreContext);
        TeaCoreLogger.CloudLog.Log("RefreshStuff.3");
        RefreshMswLookups();
        TeaCoreLogger.CloudLog.Log("RefreshStuff.4");

        foreach (var mswPartNumber in DatabaseMsw.MainSoftwareDict.Keys)
        {
            RefreshMsw(mswPartNumber);
        }

        TeaCoreLogger.CloudLog.Log("RefreshStuff.5");
        // Limits the missing-tree message to the first parameter, while the null-context message
        // repeats for each parameter.
        var skipped = false;
        foreach (var parameterMetadata in DatabaseMetadata.ParameterDict.Values)
        {
            if (TEACoreContext == null)
            {
                TeaCoreLogger.CloudLog.Log("RefreshStuff, TeaCoreContext == null - NU DUMMAR DET SIG!");
            }
            if (TEACoreContext?.ParameterCTree == null)
            {
                if (!skipped) TeaCoreLogger.CloudLog.Log("RefreshStuff, TeaCoreContext.ParameterCTree == null - NU DUMMAR DET SIG!");
                skipped = true;
            }
            // Assigned even when the context or its tree is null; the checks above only log.
            parameterMetadata.TEACoreContext = TEACoreContext;
        }

        TeaCoreLogger.CloudLog.Log("RefreshStuff.6");

        this.TEACoreContext.Tea2PlusData.ResetAllEnumsUnitsAndFormulas();
        TeaCoreLogger.CloudLog.Log("RefreshStuff.7");
    }

    public MainSoftware? GetMswByPartnumber(string partnumber)
    {
        return DatabaseMsw.MainSoftwareDict.GetValueOrDefault((partnumber));
    }

    /// <summary>
    /// Depends on RefreshMswLookups having run, since MswIdToMsw is null before that.
    /// </summary>
    public MainSoftware? GetMswById(int mswId)
    {
        return MswIdToMsw.GetValueOrDefault(mswId);
    }

    /// <summary>
    /// All three parts start empty; the caption part receives the same context for its language
    /// lookups.
    /// </summary>
    public DatabaseAll(TEACoreContextClass teaCoreContext)
    {
        TEACoreContext = teaCoreContext;
        DatabaseCaption = new DatabaseCaption(teaCoreContext);
        DatabaseMetadata = new DatabaseMetadata();
        DatabaseMsw = new DatabaseMsw();
    }

    /// <summary>
    /// One link row between a parameter code and a group id, as built by RepopulateObjectGroups.
    /// </summary>
    internal class DoidToDiagnosticObjectGroup
    {
        public string DiagnosticObjectIdFk { get; set; }
        public string DiagnosticObjectGroupIdFk { get; set; }
    }
}
