/*
 * Read-only lookups over the cached diagnostic database, covering component captions, main
 * software (MSW) failures and routines, node families, routine statuses, keys, update history, and
 * parameter metadata with its units, enums and formulas. Each method opens a read lock with
 * PatchLocker.WaitUntilOkayToRead(_teacoreContextKey) in a using block, so the lock is released on
 * every return and throw. Some methods call another method of this class that opens the same read
 * lock while the first is still held. Most data comes from either the static
 * TEACoreContext.CachedDatabaseAll or the instance cacheContext.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml.Schema;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Entities;
using Routine = Torronix.ApciPlus.Data.Entities.Routine;
using Unit = Torronix.ApciPlus.Data.Entities.Unit;

namespace Torronix.ApciPlus.Data
{
    public partial class Tea2PlusData : IDataSource, IParameterMetadataSource, IParameterDataSource, IParameterPresentationSource,
           IParameterBindingSource, ILanguageData, IDtcDataSource, IFailureComponentDataSource, ISecuritySource,
           INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource,
           IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource,
           IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource,
           IT3DataSource, IAuthorizedUsageGroupSource, IDisposable, IWantCaptions
    {
        /// <summary>
        /// Builds part number to caption entries, but only for a single-expression filter that
        /// wraps a PartNumberFilter. Any other filter shape returns one entry with
        /// ModuleType.Invalid instead of throwing, so callers must check the module type rather
        /// than expect an exception.
        /// </summary>
        public IDictionary<string, IComponentCaption> GetCaptions(FilterExpression<IComponentFilter> filter)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log(@"GetCaptions");

                log.API("Tea2PlusData.GetCaptions");
                Dictionary<string, IComponentCaption> result = new Dictionary<string, IComponentCaption>();
                var singleFilter = filter as SingleExpression<IComponentFilter>;
                if (singleFilter == null)
                {
                    result.Add(@"12345679", new ComponentCaption(new TextPropertyValue(@"ERROR1"), @"12345679", ModuleType.Invalid));
                    return result;
                }
                var partNumberFilter = singleFilter.FilterObject as PartNumberFilter;
                if (partNumberFilter == null)
                {
                    result.Add(@"12345678", new ComponentCaption(new TextPropertyValue(@"ERROR2"), @"12345678", ModuleType.Invalid));
                    return result;
                }
                // Null part numbers are skipped. Part numbers the cache does not know are left out
                // of the result, because the "not found" text set below is never added.
                foreach (string uPartnumber in partNumberFilter.PartNumbers.Where(n => n != null))
                {
                    log.API("Tea2PlusData.foreach, Partnumber: " + uPartnumber);

                    TeaCoreLogger.CloudLog.Log(@"GetCaptions.PN: " + uPartnumber);

                    string uCaption;
                    var moduleType = ModuleType.Invalid;
                    {
                        uCaption = @"not found";
                        PartNumber oPartnumber = TEACoreContext.CachedDatabaseAll.GetPartnumber(uPartnumber);
                        if (oPartnumber != null)
                        {
                            // The default caption is passed to GetCaption as the fallback, so a
                            // missing translation still yields a text.
                            uCaption = oPartnumber.DefaultCaption;
                            moduleType = oPartnumber.ModuleType;
                            uint captionID = oPartnumber.CaptionId;

                            uCaption = TEACoreContext.GetCaption(captionID, uCaption);
                            // A part number listed twice keeps its first entry; the check stops
                            // Add from throwing on the duplicate key.
                            if (!result.ContainsKey(uPartnumber))
                            {
                                result.Add(uPartnumber, new ComponentCaption(new TextPropertyValue(uCaption), uPartnumber, moduleType));
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Resolves the MSW id through cacheContext and then returns its failure codes; the
        /// returned id is not used here.
        /// </summary>
        public List<ushort> GetMswFailures(string msw)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log(@"GetMswFailures(" + msw + ")");

                cacheContext.LookupMswId(msw);
                return cacheContext.GetMswFailures(msw);
            }
        }

        /// <summary>
        /// Turns the cached routine pairs into a dictionary keyed by routine. If the same routine
        /// appears twice, ToDictionary throws ArgumentException.
        /// </summary>
        public Dictionary<Routine, MswToRoutine> GetMswRoutines(string msw)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log(@"GetMswRoutines(" + msw + ")");

                cacheContext.LookupMswId(msw);
                return cacheContext.GetMswRoutines(msw).ToDictionary(r => r.first, g => g.second);
            }
        }

        /// <summary>
        /// Lists node type and family captions for every node family that the MSW's parameters use.
        /// An unknown MSW (id zero or below) yields an empty list.
        /// </summary>
        public List<NodeInformation> GetNodeNameFamilies(string msw)
        {
            List<NodeInformation> nodeInformations = new List<NodeInformation>();
            TeaCoreLogger.CloudLog.Log($"GetNodeNameFamilies(Tea2PlusData)._teacoreContextKey: {_teacoreContextKey}, waiting for read");
            // The context is fetched before the read lock is taken; the logging around this call
            // records the wait for the lock.
            var context = GetTEACoreContext(_teacoreContextKey);
            
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log($"GetNodeNameFamilies(Tea2PlusData)._teacoreContextKey: {_teacoreContextKey}, got read");

                TeaCoreLogger.CloudLog.Log(@"GetNodeNameFamilies(" + msw + ")");

                int id = cacheContext.LookupMswId(msw);
                TeaCoreLogger.CloudLog.Log($"GetNodeNameFamilies.ID = {id}");

                if (id <= 0)
                {
                    TeaCoreLogger.CloudLog.Log(@"GetNodeNameFamilies.Partnumber not found");
                    return nodeInformations;
                }

                // The MSW is looked up by its string in the context's dictionary, which is
                // separate from the cacheContext id lookup above.
                MainSoftware mainSoftware = context.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict[msw];
                if (mainSoftware == null)
                {
                    TeaCoreLogger.CloudLog.Log(@"GetNodeNameFamilies.MSW not found - really strange!");
                    return nodeInformations;
                }

                List<ushort> nodeFamilies = new List<ushort>();

                // Collects the distinct node families in order of first use, e.g. parameter
                // families 3, 3, 5 give [3, 5].
                foreach (MswToParameter parameter in mainSoftware.MswToParameters)
                {
                    if (!nodeFamilies.Contains(parameter.NodeFamily)) nodeFamilies.Add(parameter.NodeFamily);
                }

                // Joins each family row to the node types whose Family equals the family's Value,
                // then keeps the pairs whose family was collected. With [3, 5], every type of
                // family 3 or 5 becomes a NodeInformation of (type caption, family caption,
                // family, type value).
                var newNodes =
                    context.CachedDatabaseAll.DatabaseMetadata.NodeNameFamilys.Join(
                            context.CachedDatabaseAll.DatabaseMetadata.NodeNameTypes,
                            f => f.Value,
                            t => t.Family,
                            (f, t) => new {f, t})
                        .Where(a => nodeFamilies.Contains(a.t.Family))
                        .Select(a => new NodeInformation(a.t.DefaultCaption, a.f.DefaultCaption, a.t.Family, a.t.Value));

                nodeInformations.AddRange(newNodes);
                return nodeInformations;
            }
        }

        /// <summary>
        /// Passes the routine id straight to cacheContext; this call does no null or existence
        /// check.
        /// </summary>
        public List<ExecutionStatus> GetExecutionStatuses(string routineId)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log(@"GetExecutionStatuses(" + routineId + ")");
                return cacheContext.GetExecutionStatuses(routineId);
            }
        }

        public List<SubRoutine> GetSubRoutines(string routineId)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                return cacheContext.GetSubRoutines(routineId);
            }
        }

        /// <summary>
        /// Returns the key for the given MSW and level, or null. Any exception from the cache
        /// lookup is swallowed, so a failure and a missing key look the same to the caller.
        /// </summary>
        internal PrivateKey GetRsaKey(string msw, byte level)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                PrivateKey privateKey = null;

                TeaCoreLogger.CloudLog.Log($@"GetRsaKey: {msw}, {level}");
                try
                {
                    privateKey = cacheContext.GetRsaKeys(msw, level);
                }
                catch
                {
                }

                return privateKey;
            }
        }

        /// <summary>
        /// Returns the last entry of UpdateInfos wrapped in UpdateInformation. It returns null when
        /// the cache, its metadata, or the list is missing or empty, and logs each of the three
        /// missing-object cases.
        /// </summary>
        public UpdateInformation GetLastUpdate()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                if (TEACoreContext.CachedDatabaseAll == null)
                {
                    TeaCoreLogger.CloudLog.Log("GetLastUpdate - CachedDatabaseAll null");
                    return null;
                }
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata == null)
                {
                    TeaCoreLogger.CloudLog.Log("GetLastUpdate - CachedDatabaseAll.DatabaseMetadata null");
                    return null;
                }
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos == null)
                {
                    TeaCoreLogger.CloudLog.Log("GetLastUpdate - CachedDatabaseAll.DatabaseMetadata.UpdateInfos null");
                    return null;
                }
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos == null || 
                    TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Count == 0)
                {
                    return null;
                }

                // Indexing at Count - 1 takes the final element of the list; the empty case was
                // handled above.
                return new UpdateInformation(TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos[TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Count - 1]);
            }
        }

        public UpdateHistory GetUpdateHistory()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The true argument is passed to GetAllUpdateInfo unchanged.
                return new UpdateHistory(cacheContext.GetAllUpdateInfo(true));
            }
        }

        /// <summary>
        /// Loads the matching parameters, removes duplicates with Distinct (which uses the
        /// parameters' own equality), and gathers every unit, enum and formula. With the lookups,
        /// DataTransformation.CreateParameterMetadata then builds the metadata objects. Diagnostic
        /// object groups are loaded only when requested; otherwise a null dictionary is passed on.
        /// </summary>
        public IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter,
            bool includeDiagnosticObjectGroups,
            bool includeTranslatedTexts,
            IVehicle vehicle)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log("GetParameterMetadata.start");

                List<Parameter> parameters = cacheContext.GetParameterMetadata(filter, vehicle).Distinct().ToList();

                Dictionary<string, Unit> units = GetUnits();
                Dictionary<string, Enum> enums = GetEnums();
                Dictionary<string, Formula> formulas = GetFormulas();

                Dictionary<string, DiagnosticObjectGroupCollection> diagnosticObjectGroups = null;
                
                if (includeDiagnosticObjectGroups)
                {
                    TeaCoreLogger.CloudLog.Log("GetParameterMetadata.includeDog");

                    // The group lookup is filtered by the codes of the parameters already found,
                    // so groups are fetched only for parameters in the result.
                    FilterExpression<IParameterFilter> dogFilter =
                        new SingleExpression<IParameterFilter>(
                            new ParameterCodeFilter(parameters.Select(p=> p.ParameterCode)));

                    diagnosticObjectGroups = GetDiagnosticObjectGroups(parameters, dogFilter, includeTranslatedTexts, vehicle);
                }

                List<IParameterMetadata> resultList = DataTransformation.CreateParameterMetadata(parameters,
                                                                                                includeDiagnosticObjectGroups,
                                                                                                includeTranslatedTexts,
                                                                                                diagnosticObjectGroups,
                                                                                                units,
                                                                                                enums,
                                                                                                formulas,
                                                                                                _teacoreContextKey);

                // The null-conditional only guards the log line; the list itself is returned as
                // is.
                TeaCoreLogger.CloudLog.Log("GetParameterMetadata.resultList: " + resultList?.Count());
                return resultList;
            }
        }

        /// <summary>
        /// Convenience overload that always includes diagnostic object groups and never translated
        /// texts.
        /// </summary>
        public IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                return GetParameterMetadata(filter, true, false, vehicle);
            }
        }

        /// <summary>
        /// Returns the cache's whole unit dictionary itself, not a copy built here, after
        /// VerifyAllEnumsUnitsAndFormulas has run.
        /// </summary>
        private Dictionary<string, Unit> GetUnits()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();
                return cacheContext.AllUnits;
            }
        }

        /// <summary>
        /// Returns only the units that a data definition references. The schema is found from the
        /// namespace of the definition's first child element, so a definition without child
        /// elements makes First() throw InvalidOperationException.
        /// </summary>
        private Dictionary<string, Unit> GetUnits(XElement definition)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();

                string[] unitGlobalIds;
                XNamespace ns = definition.Elements().First().Name.NamespaceName;

                // Only the DataDef1_2 namespace is supported; any other namespace raises
                // XmlSchemaException.
                if (ns == DataDef1_2.Namespace)
                {
                    // Reads the globalDataRef attribute of every Unit element at any depth and
                    // removes repeated ids.
                    unitGlobalIds = definition.Descendants(DataDef1_2.Elem.Unit)
                            .Select(o => (string)o.Attribute(DataDef1_2.Attr.globalDataRef))
                            .Distinct()
                            .ToArray();
                }
                else
                {
                    throw new XmlSchemaException(string.Format("No schema for namespace: {0} found.", ns));
                }

                if (unitGlobalIds.Length != 0)
                {
                    // Selects cached units whose GlobalId is among the referenced ids and keys the
                    // result by GlobalId; two cached units sharing a GlobalId would make
                    // ToDictionary throw.
                    return
                        cacheContext.AllUnits
                            .Where(u => unitGlobalIds.Contains(u.Value.GlobalId))
                            .Select(u => new { u = u.Value, pd = u.Value.PhysicalDimension })
                            .ToDictionary(k => k.u.GlobalId, v => v.u);
                }
                else
                {
                    return new Dictionary<string, Unit>();
                }
            }
        }

        /// <summary>
        /// Returns the cache's whole enum dictionary itself, after the same verification step as
        /// GetUnits.
        /// </summary>
        private Dictionary<string, Enum> GetEnums()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();
                return cacheContext.AllEnums;
            }
        }

        /// <summary>
        /// Returns only the enums that a definition references, with the same namespace rule and
        /// the same errors as the unit overload.
        /// </summary>
        private Dictionary<string, Enum> GetEnums(XElement definition)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();

                string[] enumGlobalIds;
                XNamespace ns = definition.Elements().First().Name.NamespaceName;

                if (ns == DataDef1_2.Namespace)
                {
                    // Ids come from the globalDataRef attribute of Enum elements.
                    enumGlobalIds = definition.Descendants(DataDef1_2.Elem.Enum)
                            .Select(o => (string)o.Attribute(DataDef1_2.Attr.globalDataRef))
                            .Distinct()
                            .ToArray();
                }
                else
                {
                    throw new XmlSchemaException(string.Format("No schema for namespace: {0} found.", ns));
                }

                if (enumGlobalIds.Length != 0)
                {
                    // Grouping by the enum object leaves one group per distinct enum, and each
                    // group's key (the enum) becomes the value keyed by its GlobalId. Distinct
                    // enum objects sharing a GlobalId would make ToDictionary throw.
                    return cacheContext.AllEnums
                            .Where(e => enumGlobalIds.Contains(e.Value.GlobalId))
                            .Select(e => new { e = e.Value, ev = e.Value.EnumValues })
                            .GroupBy(k => k.e, v => v.ev)
                            .ToDictionary(k => k.Key.GlobalId, v => v.Key);

                }
                else
                {
                    return new Dictionary<string, Enum>();
                }
            }
        }

        /// <summary>
        /// Returns the cache's whole formula dictionary itself, after the verification step.
        /// </summary>
        private Dictionary<string, Formula> GetFormulas()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();
                return cacheContext.AllFormulas;
            }
        }

        /// <summary>
        /// Returns only the formulas that a definition references, with the same namespace rule and
        /// the same errors as the unit overload.
        /// </summary>
        private Dictionary<string, Formula> GetFormulas(XElement definition)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();

                string[] formulaGlobalIds;
                XNamespace ns = definition.Elements().First().Name.NamespaceName;

                if (ns == DataDef1_2.Namespace)
                {
                    // Formula ids come from both conversion directions, InternalToPhys and
                    // PhysToInternal elements, so a formula used both ways appears once after
                    // Distinct.
                    formulaGlobalIds = definition.Descendants()
                            .Where(d => d.Name.Equals(DataDef1_2.Elem.InternalToPhys) || d.Name.Equals(DataDef1_2.Elem.PhysToInternal))
                            .Select(o => (string)o.Attribute(DataDef1_2.Attr.globalDataRef))
                            .Distinct()
                            .ToArray();
                }
                else
                {
                    throw new XmlSchemaException(string.Format("No schema for namespace: {0} found.", ns));
                }

                if (formulaGlobalIds.Length != 0)
                {
                    return cacheContext.AllFormulas
                            .Where(f => formulaGlobalIds.Contains(f.Value.GlobalId))
                            .ToDictionary(k => k.Value.GlobalId, v => v.Value);
                }
                else
                {
                    return new Dictionary<string, Formula>();
                }
            }
        }

        /// <summary>
        /// Sets TranslatedValue on each text reference whose caption is found, and returns the id
        /// to caption map it used. A reference with CaptionRef 0 is treated as having no caption:
        /// it is not looked up and not changed.
        /// </summary>
        public Dictionary<uint, string> FillWithTranslatedCaptions(IEnumerable<TextPropertyValue> ids)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // ids is enumerated twice, here and in the loop below, so it should be a
                // collection that yields the same items each time.
                uint[] arrayIDs = ids
                        .Where(y => y.CaptionRef != 0u)
                        .Select(x => x.CaptionRef)
                        .Distinct()
                        .ToArray();

                // The params overload is used, and the cast requires the returned object to be a
                // Dictionary<uint, string>.
                Dictionary<uint, string> result = (Dictionary<uint, string>)GetCaptions(arrayIDs);

                foreach (TextPropertyValue reference in ids)
                {
                    if (reference.CaptionRef != 0u)
                    {
                        string translatedValue;
                        // References whose id has no caption keep their existing TranslatedValue.
                        if (result.TryGetValue(reference.CaptionRef, out translatedValue))
                        {
                            reference.TranslatedValue = translatedValue;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Builds one caption per id, preferring the current Language over
        /// TEACoreContext.DefaultLanguage. Each key of CaptionDict is split at "_", with the
        /// numeric id first and the language second.
        /// </summary>
        public IDictionary<uint, string> GetCaptions()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                Dictionary<uint, string> dictionary = new Dictionary<uint, string>();
                foreach (KeyValuePair<string, Caption> keyValuePair in TEACoreContext.CachedDatabaseAll.DatabaseCaption.CaptionDict)
                {
                    string[] array = keyValuePair.Key.Split(new string[]
                    {
                        "_"
                    }, StringSplitOptions.None);
                    // A key whose first part is not a number makes uint.Parse throw, and a key
                    // without "_" makes array[1] throw IndexOutOfRangeException.
                    uint key = uint.Parse(array[0]);
                    string text = array[1];
                    // The default language only fills an empty slot, while the current language
                    // always overwrites, so the order of the keys does not matter. With default
                    // "en" and Language "de", keys "42_en" and "42_de" give id 42 the "de" text in
                    // either order. When both languages are the same, only this first branch runs,
                    // and the first matching key wins.
                    if (text.ToLower() == TEACoreContext.DefaultLanguage.ToLower() && !dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, keyValuePair.Value.Text);
                    }
                    else if (text.ToLower() == Language.ToLower())
                    {
                        dictionary[key] = keyValuePair.Value.Text;
                    }


                }
                return dictionary;
            }
        }
        /// <summary>
        /// Copies the ids into a list and passes it to the list-taking GetCaptions overload.
        /// </summary>
        public IDictionary<uint, string> GetCaptions(params uint[] captionIds)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                return GetCaptions(captionIds.ToList());
            }
        }
    }
}
