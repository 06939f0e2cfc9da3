/*
 * Builds and serves in-memory lookups over the diagnostics database held by a TEACoreContextClass.
 * Units, physical dimensions, measurement systems, enums and formulas are rebuilt on demand into
 * linked object graphs. Main software (MSW) records are found by part number, build id or
 * substring, and are loaded from compressed JSON when they are not yet cached. Methods such as the
 * Verify and Get methods wait on PatchLocker for a read guard keyed by this context's key before
 * reading, and the Verify methods also serialize filling through
 * Tea2PlusData.syncObjectCacheFiller with a check before and inside the lock. Vehicle queries
 * first map each Tea2PlusNode to an MSW id and group nodes per MSW, then filter that MSW's
 * parameter, routine or failure-component bindings by node family, type and position and by a
 * caller filter.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Data.Json;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.RSASecurity;
using System.Text;
using System.Security.Cryptography;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Data.Exceptions;

namespace Torronix.ApciPlus.Data.Cache;

// Please read documentation in file Docs/dbcache.md before attempting to make changes in class

internal partial class CacheContext
{
    /// <summary>
    /// Context that owns the cached database (CachedDatabaseAll), the compressed MSW store, the
    /// open type and the caption lookup; the queries here read through it.
    /// </summary>
    private TEACoreContextClass TEACoreContext;
    /// <summary>
    /// Key under which PatchLocker read guards are requested for this context's database.
    /// </summary>
    private string _teacoreContextKey;
    /// <summary>
    /// Measurement systems keyed by GlobalId, rebuilt by VerifyMeasurmentSystems during
    /// VerifyAllUnits; null until that has run, and GetAlternativeUnitsByMeasurementSystem returns
    /// an empty list while it is null.
    /// </summary>
    internal Dictionary<string, MeasurementSystem> AllMeasurmentSystems;
    /// <summary>
    /// Units keyed by GlobalId, each linked to a PhysicalDimension instance shared with the other
    /// units of that dimension; null until VerifyAllUnits has run.
    /// </summary>
    internal Dictionary<string, Unit> AllUnits;
    /// <summary>
    /// Enums keyed by GlobalId with their values attached and pointing back to them; null until
    /// VerifyAllEnums has run.
    /// </summary>
    internal Dictionary<string, Enum> AllEnums;
    /// <summary>
    /// Formulas keyed by GlobalId; null until VerifyAllFormulas has run.
    /// </summary>
    internal Dictionary<string, Formula> AllFormulas;
    public bool PreventOnline;
    /// <summary>
    /// Static, so one counter is shared by every CacheContext instance: the first MSW loaded by the
    /// private LookupMswId gets id 1, the next 2, and so on. It is incremented under
    /// DatabaseMsw.MainSoftwareLock.
    /// </summary>
    private static int mswIdCounter;
    internal ConcurrentDictionary<string, SoftwareInformation> SoftwareInfo = new ConcurrentDictionary<string, SoftwareInformation>();

    public CacheContext(TEACoreContextClass teaCoreContext, string teacoreContextKey)
    {
        TEACoreContext = teaCoreContext;
        _teacoreContextKey = teacoreContextKey;
    }

    /// <summary>
    /// Normalizes a part number to at least eight characters: " 1234 " becomes "00001234", while
    /// "123456789" stays as it is. A null value throws from Trim.
    /// </summary>
    private string PadPartNumber(string value)
    {
        return value.Trim().PadLeft(8, '0');
    }

    /// <summary>
    /// Rebuilds AllUnits as fresh Unit and PhysicalDimension objects, so that each dimension holds
    /// a Units list of exactly the units that refer to it, and then builds the measurement systems
    /// on top of those objects. Without forceReset it returns at once when AllUnits is already set.
    /// The check is repeated inside the lock so that two threads which both saw null do not build
    /// twice.
    /// </summary>
    internal void VerifyAllUnits(bool forceReset)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            if (AllUnits != null && !forceReset)
                return;

            lock (Tea2PlusData.syncObjectCacheFiller)
            {
                List<uint> captions = new();
                if (AllUnits != null && !forceReset)
                    return;

                List<QueryUnitAndPhysicalDimension> unitsJoined = new();
                // The first pass flattens each unit together with its dimension into one row.
                // Single throws if a unit's PhysicalDimensionFk matches no dimension or more than
                // one.
                foreach (Unit unit in TEACoreContext.CachedDatabaseAll.DatabaseMetadata.Units)
                {
                    PhysicalDimension dim = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.PhysicalDimensions.Single(p => p.GlobalId == unit.PhysicalDimensionFk);
                    QueryUnitAndPhysicalDimension unitDimJoined = new QueryUnitAndPhysicalDimension()
                    {
                        //Unit
                        UnitGlobalId = unit.GlobalId,
                        FactorSIToUnit = unit.FactorSIToUnit,
                        OffsetSiToUnit = unit.OffsetSiToUnit,
                        UnitCaptionId = unit.CaptionId,
                        UnitDefaultCaption = unit.DefaultCaption,
                        DeltaNumberOfDecimals = unit.DeltaNumberOfDecimals,
                        InvertCalculationSIToUnit = unit.InvertCalculationSIToUnit,
                        UnitGroup = unit.UnitGroup,

                        //Dimension
                        DimGlobalId = dim.GlobalId,
                        DimCaptionId = dim.CaptionId,
                        DimDefaultCaption = dim.DefaultCaption,
                    };
                    unitsJoined.Add(unitDimJoined);
                }

                Dictionary<string, PhysicalDimension> dimDict = new();
                Dictionary<string, Unit> unitsDict = new();
                // The second pass turns the rows back into objects. Each PhysicalDimension is
                // created when its first unit is seen and reused through dimDict after that.
                // Example: units "m" and "km" of dimension "length" end up in one dim.Units list
                // of two items.
                foreach (QueryUnitAndPhysicalDimension unitDimJoined in unitsJoined)
                {
                    Unit unit = new();
                    unit.GlobalId = unitDimJoined.UnitGlobalId;
                    unit.FactorSIToUnit = unitDimJoined.FactorSIToUnit;
                    unit.OffsetSiToUnit = unitDimJoined.OffsetSiToUnit;
                    unit.CaptionId = unitDimJoined.UnitCaptionId;
                    unit.DefaultCaption = unitDimJoined.UnitDefaultCaption;
                    unit.DeltaNumberOfDecimals = unitDimJoined.DeltaNumberOfDecimals;
                    unit.InvertCalculationSIToUnit = unitDimJoined.InvertCalculationSIToUnit;
                    unit.UnitGroup = unitDimJoined.UnitGroup;
                    if (!captions.Contains(unit.CaptionId))
                        captions.Add(unit.CaptionId);

                    PhysicalDimension dim = null;

                    if (dimDict.TryGetValue(unitDimJoined.DimGlobalId, out var existingDim))
                    {
                        dim = existingDim;
                    }
                    else
                    {
                        dim = new();
                        dim.GlobalId = unitDimJoined.DimGlobalId;
                        dim.CaptionId = unitDimJoined.DimCaptionId;
                        dim.DefaultCaption = unitDimJoined.DimDefaultCaption;
                        dimDict.Add(dim.GlobalId, dim);
                        if (!captions.Contains(unit.CaptionId))
                            captions.Add(dim.CaptionId);
                        dim.Units = new List<Unit>();
                    }

                    // Sets the foreign key and the navigation references in both directions.
                    // VerifyMeasurmentSystems and GetAlternativeUnitsByMeasurementSystem read
                    // these.
                    unit.PhysicalDimensionFk = dim.GlobalId;
                    dim.Units.Add(unit);
                    unit.PhysicalDimension = dim;

                    // Add throws on a duplicate unit GlobalId; AllUnits then keeps its previous
                    // value.
                    unitsDict.Add(unit.GlobalId, unit);
                }

                // Any exception from building the measurement systems is caught here, so AllUnits
                // is still published. AllMeasurmentSystems may then be left partly filled, because
                // it is replaced before its loop runs.
                try
                {
                    VerifyMeasurmentSystems(dimDict, unitsDict);
                }
                catch { }

                // Assigned last, after the dictionary is filled and the measurement systems were
                // attempted.
                AllUnits = unitsDict;
            }
        }
    }

    /// <summary>
    /// Regroups the MeasurementSystemToUnits of every metadata measurement system into new
    /// MeasurementSystem objects. Their link rows point to the Unit and PhysicalDimension instances
    /// that VerifyAllUnits has just built and passes in. AllMeasurmentSystems is replaced by a new
    /// dictionary on each call.
    /// </summary>
    private void VerifyMeasurmentSystems(Dictionary<string, PhysicalDimension> physicalDimensions, Dictionary<string, Unit> allUnitsTemp)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<QueryMeasurementSystem> measurementSystemsToUnitsJoin = new();
            // Flattens each system-to-unit link into a row that carries its system's id and
            // captions. A system with an empty link list yields no rows and so is absent from
            // AllMeasurmentSystems.
            foreach (MeasurementSystem measureSys in TEACoreContext.CachedDatabaseAll.DatabaseMetadata.MeasurementSystems)
            {
                foreach (MeasurementSystemToUnit measureSysToUnit in measureSys.MeasurementSystemToUnits)
                {
                    QueryMeasurementSystem x = new QueryMeasurementSystem()
                    {
                        GlobalId = measureSys.GlobalId,
                        CaptionId = measureSys.CaptionId,
                        DefaultCaption = measureSys.DefaultCaption,
                        PhysicalDimensionFk = measureSysToUnit.PhysicalDimensionFk,
                        UnitGroupFk = measureSysToUnit.UnitGroupFk,
                        UnitFk = measureSysToUnit.UnitFk,
                        IsDefaultUnit = measureSysToUnit.IsDefaultUnit,
                    };
                    measurementSystemsToUnitsJoin.Add(x);
                }
            }

            List<uint> captions = new();

            AllMeasurmentSystems = new();
            foreach (QueryMeasurementSystem measurementSystemToUnit in measurementSystemsToUnitsJoin)
            {
                MeasurementSystem measureSys = null;
                if (AllMeasurmentSystems.TryGetValue(measurementSystemToUnit.GlobalId, out var existingMeasureSys))
                {
                    measureSys = existingMeasureSys;
                }
                else
                {
                    measureSys = new MeasurementSystem();
                    measureSys.GlobalId = measurementSystemToUnit.GlobalId;
                    measureSys.CaptionId = measurementSystemToUnit.CaptionId;
                    measureSys.DefaultCaption = measurementSystemToUnit.DefaultCaption;

                    AllMeasurmentSystems.Add(measurementSystemToUnit.GlobalId, measureSys);
                    if (!captions.Contains(measureSys.CaptionId))
                        captions.Add(measureSys.CaptionId);
                }

                MeasurementSystemToUnit measureSysToUnit = new();
                measureSysToUnit.MeasurementSystemFk = measurementSystemToUnit.GlobalId;
                measureSysToUnit.PhysicalDimensionFk = measurementSystemToUnit.PhysicalDimensionFk;
                measureSysToUnit.UnitGroupFk = measurementSystemToUnit.UnitGroupFk;
                measureSysToUnit.UnitFk = measurementSystemToUnit.UnitFk;
                measureSysToUnit.IsDefaultUnit = measurementSystemToUnit.IsDefaultUnit;
                // These dictionary indexers throw KeyNotFoundException when a link names a unit or
                // dimension that VerifyAllUnits did not produce; VerifyAllUnits catches that
                // exception.
                measureSysToUnit.Unit = allUnitsTemp[measurementSystemToUnit.UnitFk];
                measureSysToUnit.PhysicalDimension = physicalDimensions[measurementSystemToUnit.PhysicalDimensionFk];
                measureSysToUnit.MeasurementSystem = measureSys;

                if (measureSys.MeasurementSystemToUnits == null)
                    measureSys.MeasurementSystemToUnits = new List<MeasurementSystemToUnit>();
                measureSys.MeasurementSystemToUnits.Add(measureSysToUnit);
            }
        }
    }

    /// <summary>
    /// Rebuilds AllEnums from metadata as new Enum objects whose EnumValues point back to their
    /// owner. It uses the same check-lock-check pattern as VerifyAllUnits.
    /// </summary>
    internal void VerifyAllEnums(bool forceReset)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            if (AllEnums != null && !forceReset)
                return;

            lock (Tea2PlusData.syncObjectCacheFiller)
            {
                if (AllEnums != null && !forceReset)
                    return;

                List<QueryEnumAndEnumValue> joined = new();

                // Rows are produced per enum value, so an enum with an empty EnumValues list gives
                // no row and does not appear in AllEnums.
                foreach (Enum enu in TEACoreContext.CachedDatabaseAll.DatabaseMetadata.Enums)
                {
                    foreach (EnumValue value in enu.EnumValues)
                    {
                        QueryEnumAndEnumValue re = new QueryEnumAndEnumValue()
                        {
                            GlobalId = enu.GlobalId,
                            DataSize = enu.DataSize,
                            EnumCaptionId = enu.CaptionId,
                            EnumDefaultCaption = enu.DefaultCaption,
                            Value = value.Value,
                            ValueCaptionId = value.CaptionId,
                            ValueDefaultCaption = value.DefaultCaption,
                            ValueIdentifier = value.Identifier,
                        };
                        joined.Add(re);
                    }
                }

                Dictionary<string, Enum> dict = new();
                foreach (QueryEnumAndEnumValue e in joined)
                {
                    Enum enu = null;

                    // The first row of an enum creates the enum; later rows of the same GlobalId
                    // append their values in metadata order.
                    if (dict.TryGetValue(e.GlobalId, out var existingEnum))
                    {
                        enu = existingEnum;
                    }
                    else
                    {
                        enu = new Enum();
                        enu.GlobalId = e.GlobalId;
                        enu.DataSize = e.DataSize;
                        enu.CaptionId = e.EnumCaptionId;
                        enu.DefaultCaption = e.EnumDefaultCaption;
                        enu.EnumValues = new List<EnumValue>();

                        dict.Add(enu.GlobalId, enu);
                    }
                    EnumValue value = new EnumValue();
                    value.Value = e.Value;
                    value.EnumFk = e.GlobalId;
                    value.CaptionId = e.ValueCaptionId;
                    value.DefaultCaption = e.ValueDefaultCaption;
                    value.Identifier = e.ValueIdentifier;
                    value.Enum = enu;
                    enu.EnumValues.Add(value);
                }
                AllEnums = dict;
            }
        }
    }

    /// <summary>
    /// Fills AllFormulas with the metadata Formula objects themselves, not copies, keyed by
    /// GlobalId. Add throws on a duplicate GlobalId, and AllFormulas then stays as it was.
    /// </summary>
    internal void VerifyAllFormulas(bool forceReset)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            if (AllFormulas != null && !forceReset)
                return;

            lock (Tea2PlusData.syncObjectCacheFiller)
            {
                if (AllFormulas != null && !forceReset)
                    return;

                List<Formula> formulas = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.Formulas.ToList();
                Dictionary<string, Formula> dict = new();
                foreach (Formula formula in formulas)
                {
                    dict.Add(formula.GlobalId, formula);
                }
                AllFormulas = dict;
            }
        }
    }

    internal bool IsMswRegulated(string mswPartnumber)
    {
        // Resolves the id through the string LookupMswId, which may load the MSW if it is not
        // cached yet. An id of 0 or below, a missing MSW record or an MSW without keys all count
        // as not regulated.
        var mswId = LookupMswId(mswPartnumber);
        if (mswId <= 0)
            return false;
        var mswInfo = TEACoreContext.CachedDatabaseAll.GetMswById(mswId);
        if (mswInfo == null)
            return false;
        if (mswInfo.RsaKeys.Count == 0)
            return false;
        // A regulated MSW is one whose first RSA key has a modulus and an exponent of at most one
        // byte each, the rule by which CreateSecurityData chooses regulated software security data.
        var firstKey = mswInfo.RsaKeys.First().Value;
        return IsKeyValueEmpty(firstKey.Item1, firstKey.Item2);
    }

    // msw may be partnumber or uid that might be only a subpart of the actual value
    internal int LookupMswId(string mswValue)
    {
        // Tries an exact key in MainSoftwareDict first. It then takes the first cached MSW, in
        // enumeration order, whose PartNumberValue contains mswValue anywhere, so "1234" also
        // matches "00012345". Only when neither hits does it fall through to the part-number
        // lookup with an empty build id, which can download and load the MSW.
        TeaCoreLogger.CloudLog.Log("CacheContext.LookupMswId - Waiting to get read");
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            TeaCoreLogger.CloudLog.Log("CacheContext.LookupMswId - got read");

            TeaCoreLogger.CloudLog.Log($"LookupMswId({mswValue})");

            if (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(mswValue, out var msw))
            {
                return msw.PartNumberFk;
            }
            else
            {
                // mswValue may be partnumber or uid that might be only a subpart of the actual value
                foreach (MainSoftware msw2 in TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.Values)
                {
                    if (msw2.PartNumberValue.Contains(mswValue))
                    {
                        return msw2.PartNumberFk;
                    }
                }
            }
            return LookupMswId(mswValue, "");
        }
    }

    internal int LookupMswId(INode node)
    {
        // The explicit cast throws InvalidCastException for any other node type. A null node
        // passes the cast and reaches the ArgumentException in the Tea2PlusNode overload.
        return LookupMswId((Tea2PlusNode)node);
    }

    private Tuple<string, string> SplitNodeToPartnumberAndBuild(Tea2PlusNode node)
    {
        // Returns the node's MSW part number together with the build id of the build component
        // that has the same part number, or null when the node has no MSW part number. Without a
        // matching component the build id is "". If several components match, the last one wins.
        var mswPartNumberRaw = node.MswPartnumber;
        string buildId = "";
        if (string.IsNullOrEmpty(mswPartNumberRaw))
            return null;

        if (node.identification.BuildComponents != null)
        {
            foreach (var buildComp in node.identification.BuildComponents)
            {
                if (buildComp.PartNumber == mswPartNumberRaw)
                {
                    // First, make sure we have no bad characters in the build Id
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(buildComp.BuildId.ToCharArray());
                    // The masking works on UTF-8 bytes. Bytes of multi-byte characters are all 128
                    // or more, so they are never masked and the string decodes back intact.
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        // Invalidate control chars (below space), also mask quote, greater than and less than
                        if (bytes[i] < 32 || bytes[i] == 34 || bytes[i] == 60 || bytes[i] == 62)
                            bytes[i] = 32;
                    }

                    // Save buildId
                    buildId = System.Text.Encoding.UTF8.GetString(bytes).Trim();

                    // Example: "AB<1>" with a trailing newline becomes "AB 1" after masking and
                    // Trim. That differs from the original, so it is logged.
                    if (buildComp.BuildId != buildId)
                    {
                        TeaCoreLogger.CloudLog.Log("BuildID contains strange chars (" + mswPartNumberRaw + "). Orig: " + buildComp.BuildId + ". After: " + buildId);
                    }
                }
            }
        }
        return new Tuple<string, string>(mswPartNumberRaw, buildId);
    }

    internal int LookupMswId(Tea2PlusNode node)
    {
        if (node == null)
        {
            throw new ArgumentException($"Tea2PlusNode is null or empty.", nameof(node));
        }
        // A node without an MSW part number gives 0. Otherwise the lookup uses the cleaned build
        // id.
        var partNoAndBuild = SplitNodeToPartnumberAndBuild(node);
        if (partNoAndBuild == null)
            return 0;
        return LookupMswId(partNoAndBuild.Item1, partNoAndBuild.Item2);
    }

    public void PreCacheMswsFromTeaCore(List<Tea2PlusNode> nodes)
    {
        // Reloads the MSWs for a set of nodes in one batch. Unless IAmScriptBuilder is set, it
        // first drops all cached and compressed MSWs. It then collects every node MSW that is a
        // known MSW part number but is not in CompressedMsws, fetches them with one call for the
        // open type, and looks each node up again so that the private LookupMswId decompresses and
        // caches it.
        TeaCoreLogger.CloudLog.Log("CacheContext.PreCacheMswsFromTeaCore - Waiting to get read");
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            TeaCoreLogger.CloudLog.Log("CacheContext.PreCacheMswsFromTeaCore - got read");
            if (!TEACoreContext.IAmScriptBuilder)
            {
                TEACoreContext.CachedDatabaseAll.ClearMsw();
                if (TEACoreContext.CompressedMsws != null)
                {
                    TEACoreContext.CompressedMsws.Clear();
                }
            }

            List<string> mswsToDownload = new List<string>();
            foreach (var node in nodes)
            {
                if (!string.IsNullOrEmpty(node.MswPartnumber))
                {
                    var partNoAndBuild = SplitNodeToPartnumberAndBuild(node);
                    if (partNoAndBuild == null)
                        return;
                    var mswPartNo = partNoAndBuild.Item1;
                    var mswBuildId = partNoAndBuild.Item2;

                    // Nodes whose part number is unknown, or not of ModuleType.MSW, are logged and
                    // skipped, and no download is requested for them.
                    PartNumber partNumber = TEACoreContext.CachedDatabaseAll.GetPartnumber(mswPartNo);
                    if (partNumber == null)
                    {
                        TeaCoreLogger.CloudLog.Log($"PreCacheMswsFromTeaCore - partnumber not found: {mswPartNo} / {mswBuildId}");
                        continue;
                    }

                    if (partNumber.ModuleType != ModuleType.MSW)
                    {
                        TeaCoreLogger.CloudLog.Log($"PreCacheMswsFromTeaCore - partnumber found, but is not an MSW: {mswPartNo} / {mswBuildId}");
                        continue;
                    }

                    if (TEACoreContext.CompressedMsws == null
                        || !TEACoreContext.CompressedMsws.ContainsKey(mswPartNo))
                    {
                        TeaCoreLogger.CloudLog.Log($"PreCacheMswsFromTeaCore - need to be downloaded: {mswPartNo} / {mswBuildId}");
                        // Download keys are the bare part number, or part number and build id
                        // joined by "_", e.g. "12345678_B7" for build "B7".
                        if (string.IsNullOrEmpty(mswBuildId))
                            mswsToDownload.Add(mswPartNo);
                        else
                            mswsToDownload.Add(mswPartNo + "_" + mswBuildId);
                        continue;
                    }
                    else
                    {
                        TeaCoreLogger.CloudLog.Log($"PreCacheMswsFromTeaCore - already in offline database: {mswPartNo} / {mswBuildId}");
                    }
                }
            }

            // Only the Online and Db7 open types fetch anything. For other types the list is built
            // but nothing is downloaded.
            if (mswsToDownload.Count > 0)
            {
                if (TEACoreContext.DbOpenType == DbOpenType.Online)
                {
                    TEACoreContext.PatchOnlineDatabase(mswsToDownload);
                }

                if (TEACoreContext.DbOpenType == DbOpenType.Db7)
                {
                    TEACoreContext.PreloadDb7Msws(mswsToDownload);
                }
            }

            // Now, re-run lookups to cache all msws (or fail completely)
            foreach (var node in nodes)
            {
                // The ids returned here are only logged. The call matters because it fills
                // MainSoftwareDict for each node.
                if (!string.IsNullOrEmpty(node.MswPartnumber))
                {
                    TeaCoreLogger.CloudLog.Log("PreCacheMswsFromTeaCore.LookupAfter: " + node.MswPartnumber);
                    int afterId = LookupMswId(node);
                    TeaCoreLogger.CloudLog.Log($"PreCacheMswsFromTeaCore.LookupAfter.ID = {afterId}");
                }
            }
        }
    }

    /// <summary>
    /// Resolves a part number and build id to a local MSW id. It returns 0 when the key is not a
    /// known MSW part number or when no compressed data exists for it. When IAmOnboard() is true, a
    /// non-empty build id is hashed and appended to form the lookup key. The raw part number stays
    /// the key in MainSoftwareDict and CompressedMsws. On a miss, the MSW is downloaded,
    /// decompressed and cached under DatabaseMsw.MainSoftwareLock and gets the next counter id.
    /// </summary>
    private int LookupMswId(string mswPartNumberRaw, string buildId)
    {
        var mswPartNumberLookup = mswPartNumberRaw;
        TeaCoreLogger.CloudLog.Log("CacheContext.LookupMswId " + mswPartNumberLookup + ", " + buildId + " - Waiting to get read");
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            TeaCoreLogger.CloudLog.Log("LookupMswId.1: " + mswPartNumberLookup + ", " + buildId);

            string hashedBuildId = buildId;
            // SHA-256 of the UTF-8 build id, written as 64 lowercase hex characters. The lookup
            // key becomes the part number, "_" and that hash, e.g. "12345678_" followed by those
            // 64 characters.
            if (TEACoreContextClass.IAmOnboard() && !string.IsNullOrEmpty(buildId))
            {
                using (SHA256 sha256Hash = SHA256.Create())
                {
                    byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(buildId));
                    hashedBuildId = string.Concat(bytes.Select(b => b.ToString("x2"))).ToLower();
                }
                TeaCoreLogger.CloudLog.Log("LookupMswId.1(x): " + mswPartNumberLookup + ", " + hashedBuildId);
                mswPartNumberLookup = mswPartNumberLookup + "_" + hashedBuildId;
            }

            // Onboard only - and thus, not MSR - handle old TEA2 files
            if (TEACoreContextClass.IAmOnboard() && TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(mswPartNumberRaw, out var mswX))
            {
                // When IAmOnboard() is true, a raw part number already present in MainSoftwareDict
                // is returned before any part-number check.
                return mswX.PartNumberFk;
            }

            // When the lookup key is not a known part number, onboard code falls back to the raw
            // part number. Everywhere else an unknown key returns 0.
            if (!TEACoreContext.CachedDatabaseAll.ContainsPartnumber(mswPartNumberLookup))
            {
                if (TEACoreContextClass.IAmOnboard())
                {
                    if (TEACoreContext.CachedDatabaseAll.ContainsPartnumber(mswPartNumberRaw))
                    {
                        mswPartNumberLookup = mswPartNumberRaw;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }

            var partNumber = TEACoreContext.CachedDatabaseAll.GetPartnumber(mswPartNumberLookup);
            // Part numbers of other module types return 0, so non-MSW part numbers never get an
            // id.
            if (partNumber.ModuleType != ModuleType.MSW)
            {
                return 0;
            }

            // Double check lookup of MSW (e.g. TEACore 340 vs TEACore 341 format)
            lock (DatabaseMsw.MainSoftwareLock)
            {
                // Inside the lock, an exact key hit or a key starting with the raw part number
                // returns the existing id without loading anything; e.g. raw "1234" matches key
                // "12345678".
                if (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(mswPartNumberRaw, out var cachedMsw))
                {
                    return cachedMsw.PartNumberFk;
                }

                // Very slow, but this should only run once per LogicApp session, so OK:
                foreach (var kvp in TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict)
                {
                    if (kvp.Key.StartsWith(mswPartNumberRaw))
                        return kvp.Value.PartNumberFk;
                }

                // Double check in case two threads have both downloaded this federation in parallel...
                if (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(mswPartNumberRaw, out var msw))
                {
                    return msw.PartNumberFk;
                }

                // Fetches only when the raw part number is not yet in CompressedMsws. Online asks
                // for part number and unhashed build id. Db7 asks for the lookup key, which can
                // hold the hashed build id when IAmOnboard() is true.
                if (TEACoreContext.CompressedMsws == null
                    || !TEACoreContext.CompressedMsws.ContainsKey(mswPartNumberRaw))
                {
                    if (TEACoreContext.DbOpenType == DbOpenType.Online)
                    {
                        string mswBuild = mswPartNumberRaw;
                        if (!string.IsNullOrEmpty(buildId))
                            mswBuild = mswPartNumberRaw + "_" + buildId;
                        TEACoreContext.PatchOnlineDatabase(new List<string>() { mswBuild });
                    }

                    if (TEACoreContext.DbOpenType == DbOpenType.Db7)
                    {
                        TEACoreContext.PreloadDb7Msws(new List<string>() { mswPartNumberLookup });
                    }
                }

                // After the fetch, the data must be in CompressedMsws under the raw part number.
                // Otherwise 0 is returned and nothing is cached.
                if (!TEACoreContext.CompressedMsws.TryGetValue(mswPartNumberRaw, out var jsonArrMsws))
                {
                    return 0;
                }

                MainSoftware mainSoftware = new MainSoftware();
                // Online data is a whole DatabaseMsw, of which only the first MSW entry is used.
                // Db7 data is a single MainSoftware. For any other open type, the empty
                // MainSoftware created above is cached.
                if (TEACoreContext.DbOpenType == DbOpenType.Online)
                {
                    mainSoftware = JsonUtil.DecompressAndDeserializeJson<DatabaseMsw>(jsonArrMsws, new DatabaseMswJsonContext()).MainSoftwareDict.First().Value;
                }
                if (TEACoreContext.DbOpenType == DbOpenType.Db7)
                {
                    mainSoftware = JsonUtil.DecompressAndDeserializeJson<MainSoftware>(jsonArrMsws, new MainSoftwareJsonContext());
                }

                // Stored under the raw part number so that later exact lookups hit it. It then
                // gets the next shared id, e.g. 3 if two MSWs were loaded before. The refresh
                // calls run after the id and PartNumberValue are set.
                TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict[mswPartNumberRaw] = mainSoftware;
                mswIdCounter++;
                mainSoftware.PartNumberFk = mswIdCounter;
                mainSoftware.PartNumberValue = mswPartNumberRaw;

                TEACoreContext.CachedDatabaseAll.RefreshMsw(mswPartNumberLookup);
                TEACoreContext.CachedDatabaseAll.RefreshMswLookups();

                return mswIdCounter;
            }
        }
    }

    internal List<string> GetInvolvedMswPartnumbers(FilterExpression<ITestFilter> filter, INode node)
    {
        // Lists the node's MSW plus every MSW named by TestMswNodeFamilyFilter pairs and
        // TestMswFilter entries, each once, in order of first appearance. Each one is looked up so
        // that it is loaded into the cache before routines are read from it.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<string> involvedMsws = new List<string>() { node.MswPartnumber };
            LookupMswId(node);

            // The MSW that is part of the node should always be checked. It might not be in the filter
            foreach (var mswFilter in filter.GetFilters<TestMswNodeFamilyFilter>())
            {
                if (mswFilter.MswsAndFamilies != null)
                {
                    foreach (var mswWithFamily in mswFilter.MswsAndFamilies)
                    {
                        if (!involvedMsws.Contains(mswWithFamily.first))
                        {
                            involvedMsws.Add(mswWithFamily.first);
                            LookupMswId(mswWithFamily.first);
                        }
                    }
                }
            }

            // Add msws from the dictionary
            foreach (var newfilter in filter.GetFilters<TestMswFilter>())
            {
                if (newfilter.MainSoftwares != null)
                {
                    foreach (var msw in newfilter.MainSoftwares)
                    {
                        if (!involvedMsws.Contains(msw))
                        {
                            involvedMsws.Add(msw);
                            LookupMswId(msw);
                        }
                    }
                }
            }

            return involvedMsws;
        }
    }


    internal RoutineContext GetRoutineContext(List<string> involvedMsws, FilterExpression<ITestFilter> filter)
    {
        // Gathers the MswToRoutines of every involved MSW and keeps those that match the predicate
        // BuildPredicateMswToRoutine builds from the filter and this context. It then expands the
        // distinct routine ids into routines, their subroutines and their execution statuses. An
        // MSW not found by exact key contributes every cached MSW whose PartNumberValue starts
        // with it.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            RoutineContext routineContext = new RoutineContext()
            {
                MswToRoutines = new List<MswToRoutine>(),
            };

            foreach (var involvedMsw in involvedMsws)
            {
                if (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(involvedMsw, out var msw))
                {
                    routineContext.MswToRoutines.AddRange(msw.MswToRoutines);
                }
                else
                {
                    // Slow... for legacy unit tests
                    foreach (var mswx in (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.Values).ToList())
                    {
                        if (mswx.PartNumberValue.StartsWith(involvedMsw))
                        {
                            routineContext.MswToRoutines.AddRange(mswx.MswToRoutines);
                        }
                    }
                }
            }

            RoutineContext rtx2 = new RoutineContext();
            var predicateMswRoutine = BuildPredicateMswToRoutine.GetPredicate(filter, this);
            rtx2.MswToRoutines = routineContext.MswToRoutines.Where(predicateMswRoutine.Compile()).ToList();
            // Distinct keeps each routine once, even when several MSWs or bindings refer to it, so
            // its subroutines and statuses are not repeated.
            var routine = rtx2.MswToRoutines.Select(p => p.DiagnosticObjectIdFk).Distinct().ToList();

            rtx2.Routines = new List<Routine>();
            rtx2.SubRoutines = new List<SubRoutine>();
            rtx2.ExecutionStatus = new List<ExecutionStatus>();

            foreach (string dog in routine)
            {
                var dogtmp = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict[dog];
                rtx2.Routines.Add(dogtmp);
                foreach (SubRoutine subdog in dogtmp.SubRoutines)
                {
                    rtx2.SubRoutines.Add(subdog);
                }

                foreach (var tmp in dogtmp.ExecutionStatus)
                {
                    rtx2.ExecutionStatus.Add(tmp);
                }
            }

            // MainSoftwares is collected with the same exact-or-prefix rule and is not filtered by
            // the predicate.
            rtx2.MainSoftwares = new List<MainSoftware>();
            foreach (var involvedMsw in involvedMsws)
            {
                if (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.TryGetValue(involvedMsw, out var msw))
                {
                    rtx2.MainSoftwares.Add(msw);
                }
                else
                {
                    // Slow... for legacy unit tests
                    foreach (var mswx in (TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.Values).ToList())
                    {
                        if (mswx.PartNumberValue.StartsWith(involvedMsw))
                        {
                            rtx2.MainSoftwares.Add(mswx);
                        }
                    }
                }
            }

            return rtx2;
        }
    }

    public List<MeasurementSystem> GetMeasurementSystems()
    {
        // Expects VerifyAllUnits to have set AllMeasurmentSystems. The result is a new list of its
        // values.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return AllMeasurmentSystems.Values.ToList();
        }
    }

    public List<Unit> GetAlternativeUnitsByMeasurementSystem(string globalId, string measurmentSystemGlobalId)
    {
        // Returns the units of the given measurement system that share the given unit's physical
        // dimension and unit group, with the system's default unit moved to the front. Unknown ids
        // throw KeyNotFoundException from the dictionary indexers, and AllUnits must already be
        // filled.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<Unit> units = new List<Unit>();
            if (AllMeasurmentSystems == null)
                return units;

            MeasurementSystem measureSys = AllMeasurmentSystems[measurmentSystemGlobalId];
            Unit defaultUnit = null;
            Unit remUnit = AllUnits[globalId];

            // A null group on the cached unit is replaced by "" in place. It then compares equal
            // to links whose UnitGroupFk is "", but not to links whose UnitGroupFk is null.
            if (remUnit.UnitGroup == null)
                remUnit.UnitGroup = "";

            foreach (var measureSyss in measureSys.MeasurementSystemToUnits)
            {
                if (measureSyss.PhysicalDimensionFk != remUnit.PhysicalDimensionFk)
                    continue;
                if (measureSyss.UnitGroupFk != remUnit.UnitGroup)
                    continue;

                // If several matching links are marked as default, the last one wins and the
                // earlier ones are left out of the result.
                if (measureSyss.IsDefaultUnit)
                    defaultUnit = measureSyss.Unit;
                else
                    units.Add(measureSyss.Unit);
            }

            if (defaultUnit != null)
                units.Insert(0, defaultUnit);

            return units;
        }
    }

    internal List<int> GetInvolvedMswIds(IVehicle vehicle)
    {
        // Returns the distinct non-zero MSW ids of the vehicle's Tea2PlusNode nodes, sorted
        // ascending; looking them up also loads their MSWs. Example: nodes resolving to 5, 2, 5
        // and 0 give [2, 5].
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<int> involvedMsws = new List<int>();
            foreach (var node in vehicle.Nodes)
            {
                if (node is Tea2PlusNode)
                {
                    int mswId = LookupMswId(node);
                    if (!involvedMsws.Contains(mswId))
                        if (mswId != 0)
                            involvedMsws.Add(mswId);
                }
            }

            return involvedMsws.OrderBy(p => p).ToList();
        }
    }

    private List<INode> GetNodes(IVehicle vehicle)
    {
        return vehicle.Nodes.Where(n => n is Tea2PlusNode).ToList();
    }

    private Expression<Func<MswToParameter, bool>> GetPredicate(FilterExpression<IParameterFilter> filter)
    {
        return BuildPredicateMswToParameter.GetPredicate(filter);
    }

    private List<Pair<int, ushort>> GetMswAndNodeFamilies(List<INode> nodes)
    {
        // Pairs each node's MSW id with its node family. The casts throw for nodes that are not
        // Tea2PlusNode, so the input comes from GetNodes.
        return nodes.Select(n => new Pair<int, ushort>(
             LookupMswId((Tea2PlusNode)n),
            ((Tea2PlusNode)n).Identification.NodeName.NodeFamily)).ToList();
    }

    private List<MswToParameter> GetParameterRequestBindings(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        // Uses the per-binding filter path unless ContainsAnyWeirdFilterExpressions returns true,
        // in which case the compiled-predicate path is used. Both start from the vehicle MSW
        // bindings that match a node's family, type and position.
        StringBuilder sb = new StringBuilder("");
        if (!ContainsAnyWeirdFilterExpressions(filter, sb))
        {
            return GetParameterRequestBindingsNEW(filter, vehicle);
        }
        else
        {
            return GetParameterRequestBindingsOLD(filter, vehicle);
        }
    }

    private List<MswToParameter> GetParameterRequestBindingsNEW(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        // Tests each binding with a MswToParameterFilterAux built from the filter, this context,
        // the vehicle's Tea2PlusNode nodes and the core context. Bindings whose MainSoftware is
        // null are skipped. The loop over GetInvolvedMswIds only logs.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<MswAndNodenames> mainSoftwaresForVehicle = GetAllMainSoftwaresForVehicle(vehicle);
            List<INode> nodes = GetNodes(vehicle);
            TeaCoreLogger.CloudLog.Log("GetParameterRequestBindings.nodes: " + nodes.Count());

            MswToParameterFilterAux p2pFilter = new MswToParameterFilterAux(filter, this, nodes, TEACoreContext);

            foreach (var i in GetInvolvedMswIds(vehicle))
            {
                TeaCoreLogger.CloudLog.Log("Involved MSWid: " + i.ToString());
            }

            List<MswToParameter> returnList = new();
            foreach (MswToParameter thisP2p in GetAllMswToParametersForMsws(mainSoftwaresForVehicle))
            {
                if (thisP2p.MainSoftware == null)
                    continue;
                if (p2pFilter.IsOk(thisP2p))
                {
                    returnList.Add(thisP2p);
                }
            }

            return returnList;
        }
    }

    private List<MswToParameter> GetParameterRequestBindingsOLD(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        // Works in two stages. It first collects the parameter codes of every binding that the
        // predicate accepts, then returns every binding with one of those codes whose MSW id and
        // node family pair belongs to a vehicle node. Example: if the predicate accepts code "P1"
        // only on MSW 3, a "P1" binding for MSW 5 and family 2 is still returned when a node has
        // MSW 5 and family 2.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<MswAndNodenames> mainSoftwaresForVehicle = GetAllMainSoftwaresForVehicle(vehicle);
            List<MswToParameter> returnList = new();

            List<INode> nodes = GetNodes(vehicle);
            TeaCoreLogger.CloudLog.Log("GetParameterRequestBindings.nodes: " + nodes.Count());

            var predicateMswToParameter = GetPredicate(filter);
            var mswAndNodeFamiliesInVehicle = GetMswAndNodeFamilies(nodes);

            // Nodes without an MSW id (0) are dropped. The query is lazy and is evaluated again
            // for each binding tested below.
            var mswsAndNodeFamiliesInVehicle = mswAndNodeFamiliesInVehicle
                .Where(n => n.first != 0)
                .Select(n => new { first = n.first, second = n.second });

            foreach (int i in GetInvolvedMswIds(vehicle))
            {
                TeaCoreLogger.CloudLog.Log("Involved MSWid: " + i.ToString());
            }

            // A code can be added here several times, which does not change the Contains test
            // below.
            List<string> foundParameterCodes = new();

            var tempQuery = GetAllMswToParametersForMsws(mainSoftwaresForVehicle).Where(predicateMswToParameter.Compile());
            foundParameterCodes.AddRange(tempQuery
                .Select(p => p.ParameterCodeFk));

            foreach (var p in foundParameterCodes)
                TeaCoreLogger.CloudLog.Log("var foundParameterCodes = new List<string>().Add: " + p);

            var mswToParametersForOneMsw = GetAllMswToParametersForMsws(mainSoftwaresForVehicle);
            List<MswToParameter> mswToParametersBasedOnCodes = new();

            var mswToParametersWithFoundCodes = mswToParametersForOneMsw
                .Where(p => foundParameterCodes.Contains(p.ParameterCodeFk));

            foreach (var p in mswToParametersWithFoundCodes)
                TeaCoreLogger.CloudLog.Log("var mswToParametersBasedOnCodes = mswToParametersForOneMsw.Where.Add: " + p.Parameter.ParameterCode);

            // Anonymous types compare by value, so Contains matches only when both the MSW id and
            // the node family are equal.
            var foundBindings = mswToParametersWithFoundCodes
                .Where(q => mswsAndNodeFamiliesInVehicle.Contains(new { first = q.MainSoftwarePartNumberFk, second = q.NodeFamily }));

            mswToParametersBasedOnCodes.AddRange(foundBindings);
            returnList.AddRange(mswToParametersBasedOnCodes);
            foreach (var p in mswToParametersBasedOnCodes)
                TeaCoreLogger.CloudLog.Log("returnList.AddRange(foundBindings).Add: " + p.Parameter.ParameterCode);

            return returnList;
        }
    }

    internal List<MswToParameter> GetParameterBindings(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return GetParameterRequestBindings(filter, vehicle);
        }
    }


    internal List<Parameter> GetParameterMetadata(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        // Goes to GetParametersWithoutBinding through GetParameterMetaDataFullCache, each of which
        // takes its own read guard.
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return GetParameterMetaDataFullCache(filter, vehicle);
        }
    }

    private bool IsMatchingOnNodeTypeAndNodePos(MswToParameter mswParam, NodeName nodeName)
    {
        // A binding without node type and position entries matches every node. Otherwise one entry
        // must equal the node's family, type and position all at once.
        if (mswParam.NodeTypesAndNodePositions == null || mswParam.NodeTypesAndNodePositions.Count == 0)
            return true;
        foreach (var nodeTypeAndPosition in mswParam.NodeTypesAndNodePositions)
        {
            if (nodeName.NodeFamily == nodeTypeAndPosition.NodeFamily && nodeName.NodeType == nodeTypeAndPosition.NodeType && nodeTypeAndPosition.NodePosition == nodeName.NodePosition)
                return true;
        }
        return false;
    }


    private List<MswAndNodenames> GetAllMainSoftwaresForVehicle(IVehicle vehicle)
    {
        // Groups the vehicle's Tea2PlusNode nodes by MSW, so each MSW appears once with the
        // distinct node names of the nodes running it. Nodes of other types, nodes with id 0 and
        // ids not found among cached MSWs are skipped. A null vehicle gives an empty list.
        List<MswAndNodenames> mswsAndNodeNames = new();
        if (vehicle == null)
            return new List<MswAndNodenames>();

        foreach (var node in vehicle.Nodes)
        {
            int mswId = node is Tea2PlusNode ? LookupMswId(node) : 0;

            if (mswId != 0)
            {
                // SingleOrDefault throws InvalidOperationException if two cached MSWs share this
                // id, so ids must stay unique.
                var msw = TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.Values.SingleOrDefault(p => p.PartNumberFk == mswId);
                if (node is Tea2PlusNode node2 && msw != null)
                {
                    // Compared with ==, so node entries are merged onto the MainSoftware object
                    // found for the id.
                    var existingCache = mswsAndNodeNames.FirstOrDefault(p => p.MainSoftware == msw);
                    if (existingCache == null)
                    {
                        existingCache = new MswAndNodenames() { MainSoftware = msw, NodeNames = new List<NodeName>() };
                        mswsAndNodeNames.Add(existingCache);
                    }

                    if (!existingCache.NodeNames.Contains(node2.NodeName))
                    {
                        existingCache.NodeNames.Add(node2.NodeName);
                    }
                }
            }

        }
        return mswsAndNodeNames;
    }

    private List<MswToParameter> GetAllMswToParametersForMsws(List<MswAndNodenames> msws)
    {
        // Keeps every binding of each MSW that matches at least one of that MSW's node names.
        // Bindings are not deduplicated across MSWs.
        List<MswToParameter> tempMapOneMsw = new();
        foreach (var mswAndNodeNames in msws)
        {
            foreach (var mswToParameter in mswAndNodeNames.MainSoftware.MswToParameters)
            {
                bool ok = false;
                foreach (var nodeName in mswAndNodeNames.NodeNames)
                {
                    if (IsMatchingOnNodeTypeAndNodePos(mswToParameter, nodeName))
                    {
                        ok = true;
                    }
                }
                if (ok)
                {
                    tempMapOneMsw.Add(mswToParameter);
                }
            }
        }
        return tempMapOneMsw;
    }

    private List<Parameter> GetAllParametersForMsws(List<MswAndNodenames> msws)
    {
        // Returns each parameter code once. The first matching binding of a code adds its
        // Parameter, and later bindings of the same code are ignored. A code whose first binding
        // matches no node can still be added by a later binding that does match.
        Dictionary<string, Parameter> tempDictionary = new();

        foreach (var mswAndNodeNames in msws)
        {
            foreach (var mswToParameter in mswAndNodeNames.MainSoftware.MswToParameters)
            {
                if (!tempDictionary.ContainsKey(mswToParameter.ParameterCodeFk))
                {
                    Parameter tempParam = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict[mswToParameter.ParameterCodeFk];

                    bool ok = false;
                    foreach (var nodeName in mswAndNodeNames.NodeNames)
                    {
                        if (IsMatchingOnNodeTypeAndNodePos(mswToParameter, nodeName))
                        {
                            ok = true;
                        }
                    }

                    if (ok)
                    {
                        tempDictionary.Add(mswToParameter.ParameterCodeFk, tempParam);
                    }
                }
            }
        }
        return tempDictionary.Values.ToList();
    }

    private List<Parameter> GetParametersWithoutBinding(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.start");
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Candidates come from the vehicle's MSWs, or from every parameter when the vehicle is
            // null. With a ParameterRequestAccessTypeFilter the filter is applied to bindings, and
            // each accepted binding yields its parameter, so a parameter can appear once per
            // accepted binding. Otherwise the filter is applied to the parameters directly.
            List<Parameter> potentialParameters = new();
            List<MswToParameter> potentialMswToParameters = new();
            List<MswAndNodenames> mainSoftwaresForVehicle = null;
            if (vehicle != null)
            {
                mainSoftwaresForVehicle = GetAllMainSoftwaresForVehicle(vehicle);
                potentialParameters = GetAllParametersForMsws(mainSoftwaresForVehicle);
                potentialMswToParameters = GetAllMswToParametersForMsws(mainSoftwaresForVehicle);
            }
            else
            {
                potentialParameters = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict.Values.ToList();
            }

            if (filter.Contains(typeof(ParameterRequestAccessTypeFilter)))
            {
                // The access-type filter needs a vehicle with at least one node and throws
                // ArgumentException otherwise.
                if (vehicle == null || vehicle.Nodes.Count == 0)
                {
                    throw new ArgumentException("No nodes in vehicle supplied. This is needed due to ParameterRequestAccessTypeFilter.", "node");
                }
                TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.ParameterRequestAccessTypeFilter||ParameterMswNodeFamilyFilter");
                string filterString = filter.ToString();
                TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.filter.ToString(): " + filterString);

                var mswToParameterPredicate = BuildPredicateMswToParameter.GetPredicate(filter).Compile();
                var tempQuery = potentialMswToParameters.Where(mswToParameterPredicate).Select(msw => TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict[msw.ParameterCodeFk]);
                // Count() runs the query once for the log, and ToList runs it again.
                TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.tempQuery: " + tempQuery.Count());
                return tempQuery.ToList();
            }
            else
            {
                TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.else");

                var predicateP = BuildPredicateParameter.GetPredicate(filter).Compile();
                var tempQuery = potentialParameters.Where(predicateP);
                TeaCoreLogger.CloudLog.Log("GetParametersWithoutBinding.tempQuery: " + tempQuery.Count());
                return tempQuery.ToList();
            }
        }
    }

    private List<Parameter> GetParameterMetaDataFullCache(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return GetParametersWithoutBinding(filter, vehicle);
        }
    }

    internal IDictionary<string, LevelSecurityData> GetSecurityData(List<INode> nodes)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns security data keyed by MSW part number. When two nodes share a part number,
            // TryAdd keeps the first result, although data is built for every node.
            var result = new Dictionary<string, LevelSecurityData>();
            foreach (var node in nodes)
            {
                result.TryAdd(node.MswPartnumber, BuildLevelSecurityData(node));
            }
            return result;
        }
    }

    private LevelSecurityData BuildLevelSecurityData(INode node)
    {
        // Builds one ISecurityData per key level stored for the node's MSW. An MSW that is not
        // found, or one without RsaKeys, gives an empty LevelSecurityData.
        int mswId = LookupMswId(node);
        var msw = TEACoreContext.CachedDatabaseAll.GetMswById(mswId);
        var levelSecurityData = new LevelSecurityData();

        if (msw?.RsaKeys == null)
        {
            return levelSecurityData;
        }

        foreach (KeyValuePair<byte, Tuple<byte[], byte[]>> keyvalue in msw.RsaKeys)
        {
            levelSecurityData.Add(CreateSecurityData(keyvalue.Key,
                keyvalue.Value.Item1,
                keyvalue.Value.Item2,
                msw.PartNumberValue));
        }

        return levelSecurityData;
    }

    /// <summary>
    /// True when neither array is longer than one byte. Modulus [0] with an empty exponent counts
    /// as empty; a one-byte modulus with a 32-byte exponent does not.
    /// </summary>
    private static bool IsKeyValueEmpty(byte[] modulus, byte[] exponent)
        => modulus.Length <= 1 && !(exponent.Length > 1);

    private ISecurityData CreateSecurityData(byte level, byte[] modulus, byte[] exponent, string partNumberValue)
    {
        // Chooses the security data type from the key lengths. Both at most one byte gives
        // RegulatedSoftwareSecurityData, and both longer than one byte gives RSA. A short modulus
        // with a longer exponent gives Ed25519, with the exponent bytes as the key. A long modulus
        // with a short exponent throws SecurityDataDatabaseException.
        static bool IsEd25519Key(byte[] modulus, byte[] exponent)
            => modulus.Length <= 1 && exponent.Length > 1;
        static bool IsRsaKey(byte[] modulus, byte[] exponent)
            => modulus.Length > 1 && exponent.Length > 1;

        if (IsKeyValueEmpty(modulus, exponent))
        {
            return new RegulatedSoftwareSecurityData(level, partNumberValue, TEACoreContext.Relayer);
        }

        if (IsRsaKey(modulus, exponent))
        {
            // RSAKey is given the exponent before the modulus here.
            var key = new RSAKey(exponent, modulus);
            return new RSASecurityData(level, null, partNumberValue, TEACoreContext.Relayer, key);
        }

        if (IsEd25519Key(modulus, exponent))
        {
            return new Ed25519SecurityData(level, null, partNumberValue, TEACoreContext.Relayer, exponent);
        }

        throw new SecurityDataDatabaseException("Algorithm for security key could not be interpreted.");
    }

    internal List<QueryResultRelations> GetRelations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns relation rows for each distinct parameter code selected by
            // GetParametersWithoutBinding. A code with no entry in ParameterRelations still gets
            // one row with null Less and Greater, so every code appears at least once.
            List<QueryResultRelations> eqResult = new();
            var parameters = GetParametersWithoutBinding(filter, vehicle);
            var parameterCodes = parameters.Select(x => x.ParameterCode);
            var pcs = parameterCodes.Distinct();
            foreach (var pc in pcs)
            {
                if (TEACoreContext.CachedDatabaseAll.ParameterRelations.TryGetValue(pc, out var rows))
                {
                    foreach (var row in rows)
                    {
                        QueryResultRelations qr = new QueryResultRelations()
                        {
                            ParameterCode = pc,
                            Less = row.Less,
                            Greater = row.Greater,
                        };
                        eqResult.Add(qr);
                    }
                }
                else
                {
                    QueryResultRelations qr = new QueryResultRelations()
                    {
                        ParameterCode = pc,
                        Less = null,
                        Greater = null,
                    };
                    eqResult.Add(qr);
                }
            }
            return eqResult;
        }
    }

    internal List<QueryResultObjectGroups> GetDiagnosticObjectGroups(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns one row per diagnostic object group of each distinct selected parameter
            // code. Codes without groups, and group ids missing from DiagnosticObjectGroups, give
            // no rows. Both caption fields get the same text from GetCaption.
            var parameters = GetParametersWithoutBinding(filter, vehicle);
            var parameterCodes = parameters.Select(x => x.ParameterCode);
            var pcs = parameterCodes.Distinct();
            List<QueryResultObjectGroups> eqResultNoCatch = new();
            foreach (var pc in pcs)
            {
                if (TEACoreContext.CachedDatabaseAll.DoidToDiagnosticObjectGroups.TryGetValue(pc, out var rows))
                {
                    foreach (var row in rows)
                    {
                        if (TEACoreContext.CachedDatabaseAll.DiagnosticObjectGroups.TryGetValue(row.DiagnosticObjectGroupIdFk, out var diagnosticObjectGroup))
                        {
                            string cachedCaption = TEACoreContext.GetCaption(diagnosticObjectGroup.CaptionId, diagnosticObjectGroup.DefaultCaption);
                            QueryResultObjectGroups qr = new QueryResultObjectGroups()
                            {
                                ParameterCode = pc,
                                Dog = diagnosticObjectGroup,
                                CaptionTextDefault = cachedCaption,
                                CaptionTextWanted = cachedCaption
                            };
                            eqResultNoCatch.Add(qr);
                        }
                    }
                }
            }
            return eqResultNoCatch;
        }
    }

    public List<QueryResultComponentData> GetComponents(string msw, ushort nodeFamily, IEnumerable<ushort> failureComponentIdentifiers)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Resolves msw with the string LookupMswId (exact match, then substring, then load)
            // and returns that MSW's failure components for the node family. A null
            // failureComponentIdentifiers keeps all of them; otherwise only the listed identifiers
            // are kept. An MSW that cannot be resolved gives an empty list.
            List<QueryResultComponentData> results = new List<QueryResultComponentData>();
            int mswPartNoId = LookupMswId(msw);
            MainSoftware mswInfo = TEACoreContext.CachedDatabaseAll.GetMswById(mswPartNoId);
            if (mswInfo == null)
                return results;

            foreach (MswToFailureComponent row in mswInfo.MswToFailureComponents.Where(p => p.NodeFamily == nodeFamily))
            {
                QueryResultComponentData qr = new QueryResultComponentData();
                qr.FailureComponentIdentifier = row.FailureComponentIdentifier;
                qr.FailureComponent = row.FailureComponent;
                if ((failureComponentIdentifiers == null) || (failureComponentIdentifiers.Contains(qr.FailureComponentIdentifier)))
                    results.Add(qr);
            }
            return results;
        }
    }

    internal PrivateKey GetRsaKeys(string msw, byte level)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // The part number is padded before lookup, so "1234" is looked up as "00001234". Null
            // is returned when the MSW or the key level is missing.
            int mswLocalId = LookupMswId(PadPartNumber(msw));
            MainSoftware mswInfo = TEACoreContext.CachedDatabaseAll.GetMswById(mswLocalId);
            if (mswInfo == null)
                return null;

            if (!mswInfo.RsaKeys.TryGetValue(level, out var keys))
                return null;

            // Item1 is passed as the modulus and Item2 as the exponent, the same order
            // CreateSecurityData reads.
            var modulus = keys.Item1;
            byte[] exponent = keys.Item2;

            return new PrivateKey(modulus, exponent);
        }
    }

    internal List<FailureTypeByte> GetDtcFailureTypeCaptions(List<byte> dtcs)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns the FailureTypeByte rows for the distinct DTC bytes in first-seen order.
            // Bytes with no row are dropped, and SingleOrDefault throws if two rows share a value.
            List<FailureTypeByte> txtResult = new();
            foreach (var d in dtcs.Distinct())
            {
                var row = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.FailureTypeBytes.SingleOrDefault(p => p.Value == d);
                if (row != null)
                {
                    txtResult.Add(row);
                }
            }
            return txtResult;
        }
    }

    internal List<DTCStatusFlag> GetDtcStatusCaptions()
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns the metadata list itself, not a copy, so changes made by the caller reach
            // the cache.
            return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DTCStatusFlags;
        }
    }

    internal List<Parameter> GetParameterPresentations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        TeaCoreLogger.CloudLog.Log("GetParameterPresentations");
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Follows the same selection rules as GetParametersWithoutBinding, but the access-type
            // path is deduplicated with Distinct and has no node check. With a null vehicle,
            // GetAllMainSoftwaresForVehicle gives an empty list, and the other path uses every
            // parameter.
            List<MswAndNodenames> mainSoftwaresForVehicle = GetAllMainSoftwaresForVehicle(vehicle);
            List<Parameter> temp2 = null;
            if (filter.Contains(typeof(ParameterRequestAccessTypeFilter)))
            {
                var predicate = BuildPredicateMswToParameter.GetPredicate(filter);

                // This filter sums up all msw to parameter relationships, and thus might be a filter that matches a grouping of msw->params that actually do not exist in this vehicle..
                temp2 = GetAllMswToParametersForMsws(mainSoftwaresForVehicle).Where(predicate.Compile()).Select(msw => msw.Parameter).Distinct().ToList();
            }
            else
            {
                var predicate = BuildPredicateParameter.GetPredicate(filter);

                List<Parameter> tempx;
                if (vehicle == null)
                {
                    tempx = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict.Values.ToList();
                }
                else
                {
                    tempx = GetAllParametersForMsws(mainSoftwaresForVehicle);
                }

                temp2 = tempx.Where(predicate.Compile()).ToList();
            }
            return temp2;
        }
    }

    internal List<ushort> GetMswFailures(string mswPn)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Returns the failure component identifiers of the MSW stored under exactly this key,
            // keeping only components whose MainSoftware part number equals the key. An unknown
            // key gives an empty list.
            if (!TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.ContainsKey(mswPn))
                return new List<ushort>();

            return TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict[mswPn]
                .MswToFailureComponents.Where(m => m.MainSoftware.PartNumber.Value == mswPn).Select(m => m.FailureComponentIdentifier).ToList();
        }
    }

    internal List<Pair<Routine, MswToRoutine>> GetMswRoutines(string mswPn)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            List<Pair<Routine, MswToRoutine>> result = new List<Pair<Routine, MswToRoutine>>();
            // Pairs each routine binding of the MSW stored under exactly mswPn with its routine
            // from RoutineDict.
            foreach (var row in TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict[mswPn].MswToRoutines)
            {
                Routine routine = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict[row.DiagnosticObjectIdFk];
                result.Add(new Pair<Routine, MswToRoutine>(routine, row));
            }
            return result;
        }
    }

    internal List<ExecutionStatus> GetExecutionStatuses(string routineId)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Copies the routine's execution statuses into a new list, so the caller cannot change
            // the cached collection through it.
            List<ExecutionStatus> list = new List<ExecutionStatus>();
            Routine row = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict[routineId];
            if (row != null)
            {
                foreach (ExecutionStatus res in row.ExecutionStatus)
                {
                    list.Add(res);
                }
            }
            return list;
        }
    }

    internal List<SubRoutine> GetSubRoutines(string routineId)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Copies the routine's subroutines into a new list, in the same way as
            // GetExecutionStatuses.
            List<SubRoutine> list = new List<SubRoutine>();
            Routine row = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict[routineId];
            if (row != null)
            {
                foreach (SubRoutine res in row.SubRoutines)
                {
                    list.Add(res);
                }
            }
            return list;
        }
    }

    public List<UpdateInfo> GetAllUpdateInfo(bool ascending)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Sorts update infos by Revision, then UpdateDate, LocalUpdateTime, RevisionDate,
            // FromRevision, Configuration and IsPreReleaseVerification, all ascending or all
            // descending. A new list is returned each time.
            if (ascending)
            {
                return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos
                    .OrderBy(updateInfo => updateInfo.Revision)
                    .ThenBy(updateInfo => updateInfo.UpdateDate)
                    .ThenBy(updateInfo => updateInfo.LocalUpdateTime)
                    .ThenBy(updateInfo => updateInfo.RevisionDate)
                    .ThenBy(updateInfo => updateInfo.FromRevision)
                    .ThenBy(updateInfo => updateInfo.Configuration)
                    .ThenBy(updateInfo => updateInfo.IsPreReleaseVerification).ToList();
            }
            return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos
                .OrderByDescending(updateInfo => updateInfo.Revision)
                .ThenByDescending(updateInfo => updateInfo.UpdateDate)
                .ThenByDescending(updateInfo => updateInfo.LocalUpdateTime)
                .ThenByDescending(updateInfo => updateInfo.RevisionDate)
                .ThenByDescending(updateInfo => updateInfo.FromRevision)
                .ThenByDescending(updateInfo => updateInfo.Configuration)
                .ThenByDescending(updateInfo => updateInfo.IsPreReleaseVerification).ToList();
        }
    }

    // doids actually parameter codes, not diagnosticobjectids
    internal ReadOnlyCollection<string> GetParameterCodes(DiagnosticObjectGroupCollection groups)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            if (groups == null)
            {
                return null;
            }
            // Collects the distinct DiagnosticObjectIdFk of every link whose group id is one of
            // the given groups' Ids. An empty collection gives an empty list.
            return TEACoreContext.CachedDatabaseAll.AllDoidToDiagnosticObjectGroups.Where(d => groups.Select(g => g.Id).Contains(d.DiagnosticObjectGroupIdFk)).Select(d => d.DiagnosticObjectIdFk).Distinct().ToList().AsReadOnly();
        }
    }

    internal ReadOnlyCollection<string> GetParameterCodes(FilterExpression<IParameterFilter> inFilter, IVehicle vehicle)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Resolves parameter codes for a filter after replacing any
            // DiagnosticObjectGroupFilter with parameter-code filters. With an access-type filter,
            // codes come from matching bindings and are deduplicated. Otherwise they come from the
            // parameters of the vehicle's MSWs, or from every parameter when the vehicle yields no
            // MSW.
            List<MswAndNodenames> mainSoftwaresForVehicle = GetAllMainSoftwaresForVehicle(vehicle);
            var returnList = new List<string>();

            FilterExpression<IParameterFilter> expr = TranslateDogfilterIf(inFilter);
            if (expr.Contains(typeof(ParameterRequestAccessTypeFilter)))
            {
                var predicate = BuildPredicateMswToParameter.GetPredicate(expr);
                returnList = GetAllMswToParametersForMsws(mainSoftwaresForVehicle)
                .Where(predicate.Compile())
                .Select(msw => msw.Parameter.ParameterCode)
                .Distinct()
                .ToList();
            }
            else
            {
                var predicate = BuildPredicateParameter.GetPredicate(expr);

                List<Parameter> tempx;
                if (mainSoftwaresForVehicle.Count > 0)
                {
                    tempx = GetAllParametersForMsws(mainSoftwaresForVehicle);
                }
                else
                {
                    tempx = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict.Values.ToList();
                }

                returnList = tempx.Where(predicate.Compile())
                    .Select(p => p.ParameterCode)
                    .ToList();
            }

            return returnList.AsReadOnly();
        }
    }

    // Expressions can contain useless functions like dataidentifierfilter, wich cannot actually be used for this except in special circumstances.
    private Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> TranslateDogfilterIf(Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> inFilter)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Works on a clone of the filter. When there is no DOG filter, the original is
            // returned. A single-expression root is the DOG filter itself, so it is returned
            // translated, because TraverseAndReplaceGroupFilterInExpressionTree only replaces
            // child nodes.
            Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> expr = inFilter.Clone();
            {
                var dogfilters = expr.GetFilters<DiagnosticObjectGroupFilter>().ToList();
                if (dogfilters.Count > 0)
                {
                    foreach (var dogfilter in dogfilters)
                    {
                        var newFilterExpr = TranslateDogfilterToParameterCodeFilterExpression(dogfilter);

                        if (expr is Torronix.ApciPlus.Architecture.SingleExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>)
                        {
                            return newFilterExpr;
                        }
                        else
                        {
                            // Run a tree filter to replace the DOG with the new expression
                            TraverseAndReplaceGroupFilterInExpressionTree(dogfilter, newFilterExpr, expr);
                        }
                    }
                    return expr;
                }
                else
                {
                    return inFilter;
                }
            }
        }
    }

    private Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> TranslateDogfilterToParameterCodeFilterExpression(DiagnosticObjectGroupFilter dogFilter)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Included codes minus excluded ones: inclusive {A, B, C} and exclusive {B} give a
            // filter on {A, C}, and equal sets give a filter on an empty list. Only inclusive
            // codes give a filter on them; only exclusive codes give Not of a filter on them. When
            // neither side yields codes, the result is False, unless only the exclusive side named
            // groups, which gives True.
            var inclusiveParamCodes = GetParameterCodes(dogFilter.Inclusive);
            var exclusiveParamCodes = GetParameterCodes(dogFilter.Exclusive);

            ParameterCodeFilter incf = null;
            ParameterCodeFilter exclf = null;
            Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> returnExpression = null;
            if (inclusiveParamCodes != null && inclusiveParamCodes.Count > 0)
            {
                incf = new ParameterCodeFilter(inclusiveParamCodes);
            }
            if (exclusiveParamCodes != null && exclusiveParamCodes.Count > 0)
            {
                exclf = new ParameterCodeFilter(exclusiveParamCodes);
            }

            if (incf != null && exclf != null)
            {
                returnExpression = new SingleExpression<IParameterFilter>(
                    new ParameterCodeFilter(
                        inclusiveParamCodes.Where(p => !exclusiveParamCodes.Contains(p)).ToList()));
            }
            else if (incf != null)
            {
                returnExpression = new SingleExpression<IParameterFilter>(incf);
            }
            else if (exclf != null)
            {
                returnExpression = FilterExpression<IParameterFilter>.Not(new SingleExpression<IParameterFilter>(exclf));
            }
            else
            {
                if ((IsNullOrEmpty(dogFilter.Inclusive)) && (IsNullOrEmpty(dogFilter.Exclusive)))
                {
                    // Return false, dog filter is both invalid and exclusive
                    returnExpression = FilterExpression<IParameterFilter>.False();
                }
                else if ((IsNullOrEmpty(dogFilter.Inclusive)) && (!IsNullOrEmpty(dogFilter.Exclusive)))
                {
                    // Return true, as only the non inclusive criterion was used (which is not active)
                    returnExpression = FilterExpression<IParameterFilter>.True();
                }
                else if ((!IsNullOrEmpty(dogFilter.Inclusive)) && (IsNullOrEmpty(dogFilter.Exclusive)))
                {
                    // Return false, as the inclusive part returns no DIDs
                    returnExpression = FilterExpression<IParameterFilter>.False();
                }
                else if ((!IsNullOrEmpty(dogFilter.Inclusive)) && (!IsNullOrEmpty(dogFilter.Exclusive)))
                {
                    // Should not be possible to end up here, and in case, false is a good return
                    returnExpression = FilterExpression<IParameterFilter>.False();
                }
            }
            return returnExpression;
        }
    }

    private bool IsNullOrEmpty(DiagnosticObjectGroupCollection collection)
    {
        if (collection == null)
        {
            return true;
        }
        else
        {
            return collection.Count == 0;
        }
    }

    private static void TraverseAndReplaceGroupFilterInExpressionTree(DiagnosticObjectGroupFilter dogFilter,
        Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> replacementFilterExpr,
        Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter> targetFilterExpression)
    {
        {
            // Check for subtree under this node
            var targetUnaryExpr = targetFilterExpression as Torronix.ApciPlus.Architecture.UnaryExpression<IParameterFilter>;
            // Recursive walk. A unary node replaces its child when that child is a single
            // expression equal to the DOG filter, and otherwise descends into it. A binary node
            // replaces a matching left or right single child, then descends into both sides.
            // Matching uses Equals on the filter objects.
            if (targetUnaryExpr != null)
            {
                var tempSingleX = targetUnaryExpr.Child as Torronix.ApciPlus.Architecture.SingleExpression<IParameterFilter>;
                if (tempSingleX != null)
                {
                    if (tempSingleX.FilterObject.Equals(dogFilter))
                    {
                        targetUnaryExpr.Replace(replacementFilterExpr);
                    }
                }
                else
                {
                    TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, targetUnaryExpr.Child);
                }
                return;
            }
        }
        {
            var targetBinaryExpr = targetFilterExpression as Torronix.ApciPlus.Architecture.BinaryExpression<IParameterFilter>;
            if (targetBinaryExpr == null)
                return;

            var tempSingleLeft = targetBinaryExpr.Left as Torronix.ApciPlus.Architecture.SingleExpression<IParameterFilter>;
            if (tempSingleLeft != null)
            {
                if (tempSingleLeft.FilterObject.Equals(dogFilter))
                {
                    targetBinaryExpr.ReplaceLeft(replacementFilterExpr);
                }
            }
            var tempSingleRight = targetBinaryExpr.Right as Torronix.ApciPlus.Architecture.SingleExpression<IParameterFilter>;
            if (tempSingleRight != null)
            {
                if (tempSingleRight.FilterObject.Equals(dogFilter))
                {
                    targetBinaryExpr.ReplaceRight(replacementFilterExpr);
                }
            }

            // Descending after a replacement also visits the replacement subtree, which holds only
            // parameter-code filters built from the DOG filter.
            TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, targetBinaryExpr.Left);
            TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, targetBinaryExpr.Right);
        }
    }

    internal Dictionary<ushort, Tea2PlusData.NodeNameTexts> GetFamilyTextProperties(List<ushort> nodeFamilies)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Maps each requested family to its caption and description, and families not in
            // metadata are absent. ToDictionary throws ArgumentException if metadata lists one
            // family value twice.
            return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.NodeNameFamilys.Where(f => nodeFamilies.Contains(f.Value)).Select(f => new { Value = f.Value, Caption = f.DefaultCaption, CaptionId = f.CaptionId, Description = f.Description }).ToDictionary(k => k.Value, v => new Tea2PlusData.NodeNameTexts(new TextPropertyValue(v.Caption, v.CaptionId), v.Description));
        }
    }

    internal Dictionary<ushort, Tea2PlusData.NodeNameTexts> GetPositionTextProperties(List<ushort> nodePositions)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return new Dictionary<ushort, Tea2PlusData.NodeNameTexts>();
        }
    }

    internal string GetCachedCaption(uint captionId, string defaultCaption)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return TEACoreContext.GetCaption(captionId, defaultCaption);
        }
    }

    internal TextPropertyValue GetCachedText(uint captionId, string defaultCaption)
    {
        using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // Passes defaultCaption, the looked-up caption and captionId to TextPropertyValue, in
            // that order.
            string cachedCaption = GetCachedCaption(captionId, defaultCaption);
            return new TextPropertyValue(defaultCaption, cachedCaption, captionId);
        }
    }
    /// <summary>
    /// Pairs one main software with the distinct node names of vehicle nodes running it.
    /// GetAllMainSoftwaresForVehicle builds it, and the binding and parameter collectors read it.
    /// </summary>
    private class MswAndNodenames
    {
        public MainSoftware MainSoftware { get; set; }
        public List<NodeName> NodeNames { get; set; }
    }
}
