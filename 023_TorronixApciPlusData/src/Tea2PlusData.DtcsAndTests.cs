/*
 * Answers DTC support, severity and caption queries, and on-vehicle test caption, definition and
 * binding queries, all from the cached TeaCore database. Each public method holds a read lock from
 * PatchLocker, keyed by _teacoreContextKey, while it reads cacheContext or CachedDatabaseAll. DTC
 * queries turn an MSW part number into an id through cacheContext, load that MSW record and match
 * failure component identifiers on it. Caption queries gather caption ids, translate them, and
 * fall back to default text. Test queries first call VerifyAllEnumsUnitsAndFormulas, then find the
 * involved MSW part numbers and a routine context, and pass these to DataTransformation.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities.Enums;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using MainSoftware = Torronix.ApciPlus.Data.Entities.MainSoftware;
using Routine = Torronix.ApciPlus.Data.Entities.Routine;
using OnVehicleTestRequest = Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;

namespace Torronix.ApciPlus.Data
{
    public partial class Tea2PlusData
        : IParameterMetadataSource, IDataSource, IDisposable, IWantCaptions, IParameterBindingSource, IParameterDataSource, IParameterPresentationSource,
        ILanguageData, IDtcDataSource, IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource,
        IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource,
        IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource, IT3DataSource,
        IAuthorizedUsageGroupSource
    {
        public bool IsDtcSupportedByMsw(Dtc dtc, string msw)
        {
            // Nested calls to other overloads take this read lock again while it is already held,
            // as on the delegating line below.
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                Check.NotNull.Require(log, dtc, nameof(dtc));
                Check.NotNull.Require(log, msw, nameof(msw));
                // Only the failure component identifier is checked; the DTC's failure type byte
                // plays no part in support.
                return IsDtcSupportedByMsw(dtc.FailureComponentIdentifier, msw);
            }
        }

        public bool IsDtcSupportedByMsw(ushort faultCode, string msw)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // A lookup result of 0 stands for an unknown part number, so the method returns
                // false without touching the cached database.
                int mswId = cacheContext.LookupMswId(msw);
                if (mswId == 0)
                    return false;
                var mswDb = TEACoreContext.CachedDatabaseAll.GetMswById(mswId);
                // The part number is matched again on each link, so only links that belong to this
                // exact MSW count towards support.
                return mswDb.MswToFailureComponents.Any(m => m.MainSoftware.PartNumber.Value == msw && m.FailureComponentIdentifier == faultCode);
            }
        }

        public bool AreDtcsSupportedByMsw(List<Dtc> dtcs, string msw)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                Check.NotNull.Require(log, dtcs, nameof(dtcs));
                Check.NotNull.Require(log, msw, nameof(msw));
                // The DTCs are reduced to their failure component identifiers, so two DTCs that
                // differ only in failure type byte check the same code.
                return AreDtcsSupportedByMsw(dtcs.Select(d => d.FailureComponentIdentifier).ToList(), msw);
            }
        }

        public bool AreDtcsSupportedByMsw(List<ushort> faultcodes, string msw)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                int mswId = cacheContext.LookupMswId(msw);
                // An unknown MSW gives false even for an empty list, while a known MSW with an
                // empty list gives true.
                if (mswId == 0)
                    return false;
                var mswDb = this.TEACoreContext.CachedDatabaseAll.GetMswById(mswId);
                var dtcsFromMms = mswDb.MswToFailureComponents.Where(m => m.MainSoftware.PartNumber.Value == msw).Select(m => m.FailureComponentIdentifier).ToList();
                // Except works as a set difference, so any code missing from the MSW makes the
                // result false. For example, codes {0x1234, 0x5678} against an MSW holding only
                // 0x1234 leave {0x5678}; Any is true, so the method returns false.
                return !faultcodes.Except(dtcsFromMms).Any();
            }
        }

        /// <summary>
        /// Retrieve a list with registered failure type captions for a specified Dtc.
        /// </summary>
        /// <param name="dtc">The Dtc</param>
        /// <returns>Failure type captions</returns>
        public IDictionary<byte, string> GetDtcFailureTypeCaptions(Dtc[] dtc)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var textDictionary = new Dictionary<byte, TextPropertyValue>();

                // The cache query is limited to the failure type bytes of the given DTCs; a null
                // array throws here from Select.
                var failureTypByteFilter = dtc.Select(d => d.FailureTypeByte).ToList();
                foreach (var failureTypeByte in cacheContext.GetDtcFailureTypeCaptions(failureTypByteFilter))
                {
                    var text = new TextPropertyValue(failureTypeByte.DefaultCaption, failureTypeByte.CaptionId);
                    // TryAdd keeps the first caption for each failure type byte and silently skips
                    // later duplicates.
                    textDictionary.TryAdd(failureTypeByte.Value, text);
                }

                // FillWithTranslatedCaptions fills TranslatedValue on these same objects, and the
                // next line reads it back, falling back to DefaultValue when no translation was
                // set.
                FillWithTranslatedCaptions(textDictionary.Values);
                return textDictionary.ToDictionary(k => k.Key, v => v.Value.TranslatedValue ?? v.Value.DefaultValue);
            }
        }

        /// <summary>
        /// Retrieve a list of registered DTC status captions.
        /// </summary>
        /// <returns>DTC status captions</returns>
        public IDictionary<DtcStatusByte, string> GetDtcStatusCaptions()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var textDictionary = new Dictionary<DtcStatusByte, TextPropertyValue>();

                foreach (var dTCStatusFlag in cacheContext.GetDtcStatusCaptions())
                {
                    var text = new TextPropertyValue(dTCStatusFlag.DefaultCaption, dTCStatusFlag.CaptionId);
                    // The stored bit index becomes a status mask; bit 3 gives 1 << 3 = 8. Add
                    // throws if two flags share a bit, unlike the TryAdd used for failure types.
                    textDictionary.Add((DtcStatusByte)(1 << dTCStatusFlag.Bit), text);
                }

                FillWithTranslatedCaptions(textDictionary.Values);
                return textDictionary.ToDictionary(k => k.Key, v => v.Value.TranslatedValue ?? v.Value.DefaultValue);
            }
        }

        /// <summary>
        /// Retrieve SOVD severity classification for multiple DTCs (batch operation).
        /// Severity is maintained in TeaCore per DTC and ECU configuration (MSW).
        /// </summary>
        /// <param name="dtc">Array of Diagnostic Trouble Codes to query</param>
        /// <param name="mswPartNumber">Main Software Download Batch Part Number (MSW) from TIS2Web Call Up</param>
        /// <returns>Dictionary mapping each DTC to its SOVD severity level. Returns empty dictionary if query fails.</returns>
        public IDictionary<Dtc, SovdSeverity> GetSovdSeverity(Dtc[] dtc, string mswPartNumber)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var result = new Dictionary<Dtc, SovdSeverity>();

                // A null or empty DTC array gives an empty dictionary, not NotApplicable entries.
                if (dtc == null || dtc.Length == 0)
                    return result;

                // Without an MSW no severity can be looked up, so every DTC is marked
                // NotApplicable. This branch runs outside the try block, so a key clash from Add
                // is not caught here.
                if (string.IsNullOrWhiteSpace(mswPartNumber))
                {
                    TeaCoreLogger.CloudLog.Log("GetSovdSeverity: MSW partnumber is null or empty, returning NotApplicable for all DTCs");
                    foreach (var dtcItem in dtc)
                        result.Add(dtcItem, SovdSeverity.NotApplicable);
                    return result;
                }

                try
                {
                    var mswId = cacheContext.LookupMswId(mswPartNumber);

                    // A lookup result of 0 means the part number is unknown to the cache.
                    if (mswId == 0)
                    {
                        TeaCoreLogger.CloudLog.Log($"GetSovdSeverity: MSW '{mswPartNumber}' not found in database");
                        foreach (var dtcItem in dtc)
                            result.Add(dtcItem, SovdSeverity.NotApplicable);
                        return result;
                    }

                    var mainSoftware = TEACoreContext.CachedDatabaseAll.GetMswById(mswId);

                    // The id can resolve but the record may still be null; both cases give
                    // NotApplicable for every DTC.
                    if (mainSoftware == null)
                    {
                        TeaCoreLogger.CloudLog.Log($"GetSovdSeverity: MSW object not loaded for ID {mswId}");
                        foreach (var dtcItem in dtc)
                            result.Add(dtcItem, SovdSeverity.NotApplicable);
                        return result;
                    }

                    foreach (var dtcItem in dtc)
                    {
                        AddDtcSeverityToResult(dtcItem, mainSoftware, result);
                    }

                    // Only entries with a real severity are counted, so the log shows how many
                    // DTCs had a stored severity out of how many were asked for.
                    var retrievedCount = result.Count(r => r.Value != SovdSeverity.NotApplicable);
                    TeaCoreLogger.CloudLog.Log($"GetSovdSeverity: Retrieved severity for {retrievedCount}/{dtc.Length} DTCs from MSW '{mswPartNumber}'");
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    TeaCoreLogger.CloudLog.Log($"GetSovdSeverity: Error retrieving severity - {ex.Message}");
                    // Only DTCs not already in the result are added, so severities found before
                    // the exception are kept and the rest become NotApplicable.
                    foreach (var dtcItem in dtc.Where(dtcItem => !result.ContainsKey(dtcItem)))
                        result.Add(dtcItem, SovdSeverity.NotApplicable);
                }

                return result;
            }
        }

        /// <summary>
        /// Looks up one DTC in two steps: the first MSW link with the same failure component
        /// identifier, then the first DTC record on it with the same failure type byte. A missing
        /// link, null Dtcs, no matching record or a null stored severity each give NotApplicable.
        /// Otherwise the stored value is cast to SovdSeverity. Unlike IsDtcSupportedByMsw, links
        /// are not filtered by part number here.
        /// </summary>
        private static void AddDtcSeverityToResult(Dtc dtcItem, MainSoftware mainSoftware, Dictionary<Dtc, SovdSeverity> result)
        {
            var failureComponentId = dtcItem.FailureComponentIdentifier;
            var failureTypeByte = dtcItem.FailureTypeByte;

            var failureComponent = mainSoftware.MswToFailureComponents
                .FirstOrDefault(fc => fc.FailureComponentIdentifier == failureComponentId);

            if (failureComponent?.Dtcs != null)
            {
                var dtcRecord = failureComponent.Dtcs.FirstOrDefault(d => d.FailureTypeByte == failureTypeByte);
                if (dtcRecord != null)
                {
                    result.Add(dtcItem, dtcRecord.SovdSeverity.HasValue
                        ? (SovdSeverity)dtcRecord.SovdSeverity.Value
                        : SovdSeverity.NotApplicable);
                }
                else
                {
                    result.Add(dtcItem, SovdSeverity.NotApplicable);
                }
            }
            else
            {
                result.Add(dtcItem, SovdSeverity.NotApplicable);
            }
        }

        /// <summary>
        /// Returns a list of captions for every routine witch matches the filter
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public IDictionary<string, ITestCaption> GetCaptions(FilterExpression<ITestFilter> filter, INode node)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var dicTestCaptions = new Dictionary<string, ITestCaption>();

                // The node is required here, unlike GetDefinitions, which falls back to a
                // node-less lookup.
                if (node == null)
                    throw log.Error(new Exception("node must be supplied"));

                // Called before any routine lookup, as in both GetDefinitions overloads and
                // GetBindings.
                VerifyAllEnumsUnitsAndFormulas();

                var involvedMswPartnumbers = cacheContext.GetInvolvedMswPartnumbers(filter, node);
                var routineContext = cacheContext.GetRoutineContext(involvedMswPartnumbers, filter);
                var routines = routineContext.Routines;

                // Caption, description and execution status caption ids for all routines are
                // collected so that one GetCaptions call translates them all; Distinct drops
                // repeated ids.
                var needTranslateIds = new List<uint>();
                foreach (var routine in routines)
                {
                    var routineFk = routine.DiagnosticObjectId;

                    needTranslateIds.Add(routine.CaptionId);
                    needTranslateIds.Add(routine.DescriptionId);
                    // Execution statuses belong to a routine through a shared DiagnosticObjectId.
                    needTranslateIds.AddRange(routineContext.ExecutionStatus.Where(p => p.DiagnosticObjectId == routineFk).Select(x => x.CaptionId));
                }
                var mapTexts = GetCaptions(needTranslateIds.Distinct().ToList());

                foreach (var routine in routines)
                {
                    // A missing translation becomes an empty string rather than null; the default
                    // caption is still kept beside it in TextPropertyValue.
                    mapTexts.TryGetValue(routine.CaptionId, out var sCaption);
                    sCaption = sCaption ?? "";
                    mapTexts.TryGetValue(routine.DescriptionId, out var sDescription);
                    sDescription = sDescription ?? "";
                    var pTestCaption = new TestCaption(
                    routine.DiagnosticObjectId,
                    new TextPropertyValue(routine.DefaultCaption, sCaption, routine.CaptionId),
                    new TextPropertyValue(routine.DefaultDescription, sDescription, routine.DescriptionId));

                    //Map ECU specific captions to TestCaption
                    //Dictionary with Key (byte) = Execution status on the wire and Value (string) = Execution status caption
                    pTestCaption.EcuSpecificExecutionStatusCaptions = new Dictionary<byte, TextPropertyValue>();
                    foreach (var p in routineContext.ExecutionStatus.Where(p => p.DiagnosticObjectId == routine.DiagnosticObjectId))
                    {
                        mapTexts.TryGetValue(p.CaptionId, out var sExecCaption);
                        sExecCaption = sExecCaption ?? "";
                        var textProperty = new TextPropertyValue(p.DefaultCaption, sExecCaption, p.CaptionId);
                        // The status's Id is the key that the wire value is looked up by; Add
                        // throws if a routine has two statuses with the same Id.
                        pTestCaption.EcuSpecificExecutionStatusCaptions.Add(p.Id, textProperty);
                    }

                    // Add throws if two routines in the context share a DiagnosticObjectId.
                    dicTestCaptions.Add(routine.DiagnosticObjectId, pTestCaption);
                }

                return dicTestCaptions;
            }
        }

        /// <summary>
        /// Returns a list of definitions for every routine witch matches the filter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter)
        {
            // This log line is written before the read lock is taken.
            TeaCoreLogger.CloudLog.Log("GetDefinitions(1).start");
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var ovtCodes = new List<string>();
                // The MSW filter is only logged; routines below are chosen by on-vehicle test code
                // alone.
                if (filter.Contains(typeof(OnVehicleTestRequest.TestMswFilter)))
                {
                    TeaCoreLogger.CloudLog.Log("GetDefinitions(1) TestMswFilter: " + filter.ToString());
                }
                if (filter.Contains(typeof(OnVehicleTestRequest.TestCodeFilter)))
                {
                    var codeFilters = filter.GetFilters<OnVehicleTestRequest.TestCodeFilter>();
                    foreach (var codeFilter in codeFilters)
                    {
                        foreach (var ovtCode in codeFilter.OvtCodes)
                        {
                            // Codes from all code filters are merged without duplicates, in
                            // first-seen order.
                            if (!ovtCodes.Contains(ovtCode))
                                ovtCodes.Add(ovtCode);
                        }
                    }
                }

                VerifyAllEnumsUnitsAndFormulas();

                var routines = new List<Routine>();
                foreach (var ovtCode in ovtCodes)
                {
                    // Codes that are not in RoutineDict are skipped silently; with no code filter
                    // the list stays empty and an empty set of routines is passed on.
                    if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict.ContainsKey(ovtCode))
                    {
                        var routine = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.RoutineDict[ovtCode];
                        routines.Add(routine);
                    }
                }

                return DataTransformation.CreateTestDefinitions(routines, this);
            }
        }

        /// <summary>
        /// Returns a list of definitions for every routine witch matches the filter
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter, INode node)
        {
            TeaCoreLogger.CloudLog.Log("GetDefinitions(2).start");
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // A null node falls back to the filter-only overload instead of failing.
                if (node == null)
                {
                    TeaCoreLogger.CloudLog.Log("GetDefinitions(2) node == null");
                    return GetDefinitions(filter);
                }

                // A node whose MSW is unknown to the cache throws TestBindingMissingException
                // carrying its part number.
                if (cacheContext.LookupMswId(node) == 0)
                    throw log.Error(new TestBindingMissingException(node.MswPartnumber));

                // Node name and part number are logged only for Tea2PlusNode instances.
                if (node is Tea2PlusNode tea2PlusNode)
                {
                    TeaCoreLogger.CloudLog.Log("GetDefinitions(2), nodeID: " + node.Id + ", Node: " + tea2PlusNode.NodeName + ", PartNumber: " + tea2PlusNode.MswPartnumber);
                }

                TeaCoreLogger.CloudLog.Log("GetDefinitions(2), filter: " + filter.ToString());

                VerifyAllEnumsUnitsAndFormulas();
                TeaCoreLogger.CloudLog.Log("GetDefinitions(2) VerifyAllEnumsUnitsAndFormulas");

                var involvedMswPartnumbers = cacheContext.GetInvolvedMswPartnumbers(filter, node);
                TeaCoreLogger.CloudLog.Log("GetDefinitions(2) cacheContext.GetInvolvedMswPartnumbers, length: " + involvedMswPartnumbers.Count);

                TeaCoreLogger.CloudLog.Log("GetDefinitions(2) GetRoutineContext");
                var routineContext = cacheContext.GetRoutineContext(involvedMswPartnumbers, filter);
                TeaCoreLogger.CloudLog.Log("GetDefinitions(2) routineContext.Routines.Count: " + routineContext.Routines.Count());

                // The whole routine context is passed on, not just a routine list as in the
                // filter-only overload.
                return DataTransformation.CreateTestDefinitions(routineContext, this);
            }
        }

        public IValueRecord GetValueRecordForRoutines(string xmlDefinition)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The caption texts collected during parsing are discarded here.
                return Xml2ValueRecord(xmlDefinition, out var _);
            }
        }

        internal IValueRecord Xml2ValueRecord(string xmlDefinition, out List<TextPropertyValue> values)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // A null definition gives a null record and an empty text list, so the out
                // parameter is always assigned.
                if (xmlDefinition == null)
                {
                    values = new List<TextPropertyValue>();
                    return null;
                }

                // XElement.Parse throws on malformed XML; the exception is not caught here.
                var xmlNode = XElement.Parse(xmlDefinition);
                // Units, enums and formulas are read from the same parsed element and handed to
                // MetadataCreator, which receives the raw string again on the next line.
                var metadata = new MetadataCreator(null, GetUnits(xmlNode), GetEnums(xmlNode), GetFormulas(xmlNode), null, _teacoreContextKey);
                var valueRecord = metadata.GetValueRecord(xmlDefinition);
                // The texts gathered while the value record is built are returned through the out
                // parameter.
                values = metadata.Texts;
                return valueRecord;
            }
        }

        /// <summary>
        /// Returns a list of bindings for every routine witch matches the filter and node
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public IDictionary<string, ITestBinding> GetBindings(FilterExpression<ITestFilter> filter, INode node)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                BuildPredicateMswToRoutine.GetPredicate(filter, cacheContext);

                var involvedMswPartnumbers = new List<string>();
                VerifyAllEnumsUnitsAndFormulas();

                // Bindings are built from the same part number and routine context lookup as
                // GetDefinitions, plus the node.
                involvedMswPartnumbers = cacheContext.GetInvolvedMswPartnumbers(filter, node);
                return DataTransformation.CreateTestBindings(cacheContext.GetRoutineContext(involvedMswPartnumbers, filter), node, this);
            }
        }

        public List<Unit> GetUnitsFromPhysicalDimension(PhysicalDimension pd)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // Delegates to the id-based overload, which again runs under the read lock already
                // held here.
                return GetUnitsFromPhysicalDimension(pd.Id);
            }
        }
    }
}
