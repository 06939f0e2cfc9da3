/*
 * Answers catalogue queries from a cached diagnostic database: diagnostic object group types,
 * parameter codes, DTC implementation info and authorized usage groups. Most queries run inside a
 * read scope from TEACoreContext.PatchLocker for this instance's context key, and the DTC helpers
 * open that scope again while already inside it. DTC implementation info filters the main
 * software's text, flag, symptom and root cause rows by software id, failure component DOID and
 * failure type byte. It resolves their captions through GetCaptions and packs them into one
 * DtcImplementationInfo. Authorized usage groups are split from comma-separated strings and merged
 * per routine DOID or parameter code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Contracts;
using Torronix.ApciPlus.Contracts.Data;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Data.Exceptions;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;

#nullable enable
namespace Torronix.ApciPlus.Data;

public partial class Tea2PlusData : IParameterMetadataSource, IDataSource, IDisposable, IWantCaptions, IParameterBindingSource, IParameterDataSource, IParameterPresentationSource, ILanguageData, IDtcDataSource, IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource, IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource, IT3DataSource, IAuthorizedUsageGroupSource
{
    /// <summary>
    /// Immutable pair of a caption value and a plain description string, both set only by the
    /// constructor.
    /// </summary>
    internal class NodeNameTexts
    {
        public NodeNameTexts(TextPropertyValue caption, string description)
        {
            Caption = caption;
            Description = description;
        }

        public TextPropertyValue Caption { get; }
        public string Description { get; }
    }
    
    /// <summary>
    /// Static, so every Tea2PlusData instance shares this logger; the usage group methods use it to
    /// record argument errors before throwing them.
    /// </summary>
    internal static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusData)));
    /// <summary>
    /// Static lock objects, shared by every instance rather than held per object.
    /// </summary>
    internal static readonly Lock syncObjectCacheFiller = new Lock();
    private static readonly Lock _lockObjOpen = new Lock();

    /// <summary>
    /// Distinct compares type names case-sensitively, so "Brake" and "brake" would both be
    /// returned; null and empty types are dropped.
    /// </summary>
    public ReadOnlyCollection<string> GetDiagnosticObjectGroupTypes()
    {
        using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DiagnosticObjectGroups
                .Select(dog => dog.Type)
                .Where(d => !string.IsNullOrEmpty(d))
                .Distinct()
                .ToList()
                .AsReadOnly();
        }
    }

    /// <summary>
    /// A null group collection gives an empty read-only list instead of reaching the cache context.
    /// </summary>
    public ReadOnlyCollection<string> GetParameterCodes(DiagnosticObjectGroupCollection groups)
    {
        using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            if (groups == null)
            {
                return new List<string>().AsReadOnly();
            }

            return cacheContext.GetParameterCodes(groups);
        }
    }

    /// <summary>
    /// Public entry by part number string; it opens the read scope and leaves all the work to
    /// GetDtcImplementationInfoInternal.
    /// </summary>
    public IDtcImplementationInfo GetDtcImplementationInfo(string msw, string failureComponentDoid, byte ftb)
    {
        using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            return GetDtcImplementationInfoInternal(msw, failureComponentDoid, ftb);
        }
    }

    /// <summary>
    /// Builds the result in four passes over the main software's rows (texts, flags, symptoms, root
    /// causes), each filtered by the same software id, DOID and failure type byte; a caption with
    /// no translation keeps only its default text.
    /// </summary>
    private IDtcImplementationInfo GetDtcImplementationInfoInternal(string msw, string failureComponentDoid, byte ftb)
    {
        using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            // The part number string is turned into the numeric id that the row filters below
            // compare against MainSoftwarePartNumberFk.
            var mswId = LookupMswId(msw);
            var mainSoftware = TEACoreContext.CachedDatabaseAll.GetMswById(mswId);

            // This query is deferred and is enumerated twice, once for the caption ids and once
            // for the dictionary, so the filter runs over the texts twice.
            var textfields = mainSoftware.DTCImplementationInfoTexts.Where(t => t.MainSoftwarePartNumberFk == mswId && t.DiagnosticObjectIdFk.Equals(failureComponentDoid) && t.FailureTypeByte == ftb)
                                 .Select(t => new
                                              {
                                                  FieldName = t.FieldIdentifierDescription,
                                                  t.CaptionId,
                                                  t.DefaultCaption,
                                              });

            // Fetches the translations for all distinct caption ids in one call; dict maps caption
            // id to translated text.
            var dict = GetCaptions(textfields.Select(t => t.CaptionId)
                                             .Distinct()
                                             .ToList());
                    
            // Keys ignore case so that GetText finds a field whatever its stored case; two rows
            // whose field names differ only in case make ToDictionary throw ArgumentException.
            var textFieldDictionary = textfields
                                       .ToDictionary(d => d.FieldName, 
                                                     d => new TextPropertyValue(d.DefaultCaption, dict.TryGetValue(d.CaptionId, out var translatedCaption) ? translatedCaption : null, d.CaptionId),
                                                     StringComparer.OrdinalIgnoreCase);

            // Joins each flag row to its flag identifier by matching FlagDescription to the
            // identifier value, then to its field identifier, and filters only after both joins.
            // For example, a row whose description matches identifier "Parked" under field
            // "VehicleModeSpecificDtc" becomes Flag("VehicleModeSpecificDtc", "Parked").
            var list = mainSoftware.DTCImplementationInfoFlags.Join(this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DTCFlagIdentifiers,
                                                       f => f.FlagDescription,
                                                       i => i.Value,
                                                       (f, i) => new {f, i})
                           .Join(this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DTCFieldIdentifiers,
                                 a => a.i.FieldIdentifierFk,
                                 j => j.Id,
                                 (a, j) => new {a, j})
                           .Where(a => (a.a.f.MainSoftwarePartNumberFk == mswId) && (a.a.f.DiagnosticObjectIdFk.Equals(failureComponentDoid)) && (a.a.f.FailureTypeByte == ftb))
                           .Select(a =>
                                   {
                                       return new Flag(a.j.Value, a.a.i.Value);
                                   })
                           .ToList();
            // The texts and flags are set here; symptoms and root causes are assigned below only
            // when matching rows exist, and otherwise keep whatever DtcImplementationInfo starts
            // with.
            var result = CreateResult(textFieldDictionary, list);

           // Id-to-item map used below to look up symptom, component, mission, location and cause
           // items.
           var groups = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.GenericItemStorageDict;
            
            var symptomList = mainSoftware.DTCImplementationInfoSymptoms.Where(s => s.MainSoftwarePartNumberFk == mswId && s.DiagnosticObjectIdFk.Equals(failureComponentDoid) && s.FailureTypeByte == ftb)
                                  .ToList();
            if (symptomList.Count != 0)
            {
                // Also deferred and enumerated twice (caption ids, then texts); items that come
                // back null are dropped.
                var validSymptom = symptomList.Select(r => groups[r.SymptomId])
                                              .Where(s => s != null);
                // dict can be reused here because the text dictionary above has already copied the
                // translations it needs.
                dict = GetCaptions(validSymptom.Select(t => t.CaptionId)
                                               .Distinct()
                                               .ToList());
                var sDict = validSymptom
                           .Select(d => new TextPropertyValue(d.DefaultCaption, dict.TryGetValue(d.CaptionId, out var translatedCaption) ? translatedCaption : null, d.CaptionId));

                // Each symptom keeps only the string form of its caption.
                result.ObservableSymptoms = sDict.Select(t => new Symptom(t.ToString()))
                                                 .ToList();
            }

            var rootCauses = mainSoftware.DTCImplementationInfoRootCauses.Where(s => s.MainSoftwarePartNumberFk == mswId && s.DiagnosticObjectIdFk.Equals(failureComponentDoid) && s.FailureTypeByte == ftb).ToList();
            if (rootCauses.Count != 0)
            {
                // Collects every item the root causes refer to so that all their captions come
                // from one GetCaptions call; a mission or location id of zero or less means none
                // and is not looked up.
                var rootCauseItems = rootCauses.SelectMany(r => new[] { groups[r.ComponentId], r.MissionId > 0 ? groups[r.MissionId] : null, r.LocationId > 0 ? groups[r.LocationId] : null, groups[r.CauseId] })
                                               .Where(g => g != null)
                                               .ToList();
                dict = GetCaptions(rootCauseItems.Select(g => g!.CaptionId)
                                                 .Distinct()
                                                 .ToList());
                var rc = new List<IRootCause>();
                foreach (var item in rootCauses)
                {
                    var component = groups[item.ComponentId];
                    var mission = item.MissionId > 0 ? groups[item.MissionId] : null;
                    var location = item.LocationId > 0 ? groups[item.LocationId] : null;
                    var cause = groups[item.CauseId];
                    // A root cause lacking its component or cause item is skipped; mission and
                    // location may be missing and are passed on as null.
                    if (component != null && cause != null)
                    {
                        var componentstring = new TextPropertyValue(component.DefaultCaption, dict.TryGetValue(component.CaptionId, out var componentCaption) ? componentCaption : null, component.CaptionId).ToString();
                        TextPropertyValue? missionstring = mission != null
                                                               ? new TextPropertyValue(mission.DefaultCaption, dict.TryGetValue(mission.CaptionId, out var missionCaption) ? missionCaption : null, mission.CaptionId)
                                                               : null;
                        TextPropertyValue? locationstring = location != null ? new TextPropertyValue(location.DefaultCaption, dict.TryGetValue(location.CaptionId, out var locationCaption) ? locationCaption : null, location.CaptionId) : null;
                        var causestring = new TextPropertyValue(cause.DefaultCaption, dict.TryGetValue(cause.CaptionId, out var causeCaption) ? causeCaption : null, cause.CaptionId).ToString();
                        rc.Add(new RootCause(componentstring, missionstring?.ToString(), locationstring?.ToString(), causestring));
                    }
                }

                result.PossibleRootCauses = rc;
            }

            return result;
        }
    }

    /// <summary>
    /// Copies each known text field into its property, looking each one up by name.
    /// ProposedManufacturingCorrectiveAction is filled from the field named
    /// "ProposedWorkshopAction", and VehicleModeSpecificDtc is the only property filled from flags.
    /// </summary>
    private DtcImplementationInfo CreateResult(Dictionary<string, TextPropertyValue> textFieldDictionary, IEnumerable<Flag> flagFields)
    {
        using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
        {
            var result = new DtcImplementationInfo
                         {
                             FailureEvent                         = GetText(textFieldDictionary, "FailureEvent"),
                             PossibleRootCause                    = GetText(textFieldDictionary, "PossibleRootCause"),
                             InhibitionCriteria                   = GetText(textFieldDictionary, "InhibitionCriteria"),
                             InhibitedByTheFollowingDtcs          = GetText(textFieldDictionary, "InhibitedByTheFollowingDtcs"),
                             DtcMonitorTestConditions             = GetText(textFieldDictionary, "DtcMonitorTestConditions"),
                             DtcMonitorDetectionTime              = GetText(textFieldDictionary, "DtcMonitorDetectionTime"),
                             FunctionalBehaviorDescription        = GetText(textFieldDictionary, "FunctionalBehaviorDescription"),
                             VehicleModeSpecificDtc               = GetFlags<VehicleModeFlag>(flagFields, "VehicleModeSpecificDtc"),
                             ProcedureToEraseConfirmedDtc         = GetText(textFieldDictionary, "ProcedureToEraseConfirmedDtc"),
                             ProposedManufacturingCorrectiveAction = GetText(textFieldDictionary, "ProposedWorkshopAction"),
                             ConnectorInformation                 = GetText(textFieldDictionary, "ConnectorInformation"),
                         };
            return result;
        }
    }

    private static T GetFlags<T>(IEnumerable<Flag> flagList, string fieldName) where T : struct
    {
        // Matching flag names are joined with commas, for example "Driving,Parked", so that
        // Enum.Parse returns their combined value for a flags enum. If no flag matches, the joined
        // string is empty and the default value of T is returned.
        var values = string.Join(',', flagList.Where(f => string.Equals(f.FieldName, fieldName, StringComparison.CurrentCultureIgnoreCase))
                                              .Select(f => f.FlagName));
        if (values.Length == 0)
        {
            return default;
        }
        // Parsing ignores case; a flag name that is not a member of T makes Enum.Parse throw
        // ArgumentException.
        return System.Enum.Parse<T>(values, true);
    }

    private static string GetText(Dictionary<string, TextPropertyValue> dictionary, string fieldName)
    {
        // The dictionary compares keys ignoring case, so a field is found whatever the case of its
        // stored name; a missing field comes back as null.
        if (!dictionary.TryGetValue(fieldName, out var result))
        {
            return null!;
        }

        return result.ToString();
    }

    /// <summary>
    /// Pairs a field identifier value with one flag identifier value taken from the joins above;
    /// GetFlags groups them by field.
    /// </summary>
    private class Flag
        {
            public Flag(string fieldName, string flagName)
            {
                FieldName = fieldName;
                FlagName = flagName;
            }

            public string FieldName { get; }
            public string FlagName { get;  }
        }
         /// <summary>
         /// Overload that takes the software part number from the node and the DOID and failure
         /// type byte from the fault. A fault that is not an IDataTea2PlusFault makes the cast
         /// throw InvalidCastException.
         /// </summary>
         public IDtcImplementationInfo GetDtcImplementationInfo(INode node, IFault fault)
        {
            using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                IDataTea2PlusFault tea2PlusFault = (IDataTea2PlusFault)fault;
                var msw = node.MswPartnumber;
                var failureComponentDoid = tea2PlusFault.Doid;
                var ftb = tea2PlusFault.Dtc.FailureTypeByte;

                return GetDtcImplementationInfoInternal(msw, failureComponentDoid, ftb);
            }
        }

        /// <summary>
        /// A null filter gives an empty read-only list; otherwise the cache context resolves codes
        /// for the filter and vehicle.
        /// </summary>
        public ReadOnlyCollection<string> GetParameterCodes(FilterExpression<IParameterFilter>? filter, IVehicle vehicle)
        {
            using (TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                if (filter == null)
                {
                    return new List<string>().AsReadOnly();
                }

                return cacheContext.GetParameterCodes(filter, vehicle);
            }
        }

        /// <summary>
        /// Maps each routine DOID to the union of its rows' usage groups. For example, rows for
        /// DOID "X" with "A, B" and "B,C" give X → [A, B, C]. Unlike the lookups above, this method
        /// opens no read scope.
        /// </summary>
        public IDictionary<string, IList<string>> GetAuthorizedUsageGroups(FilterExpression<ITestFilter> filter, INode node)
        {
            if (node == null)
            {
                var ex = new ArgumentNullException(nameof(node), $"{nameof(node)} must be supplied");
                log.Error(ex);
                throw ex;
            }

            var result = new Dictionary<string, IList<string>>();
            // Finds the software part numbers that the filter and node involve, then the routine
            // rows for them.
            var mswPartnumbers = cacheContext.GetInvolvedMswPartnumbers(filter, node);
            var routineContext = cacheContext.GetRoutineContext(mswPartnumbers, filter);

            foreach (var r in routineContext.MswToRoutines)
            {
                var routineDoid = r.DiagnosticObjectIdFk;
                var authorizedUsageGroups = new List<string>();
                if (!string.IsNullOrEmpty(r.AuthorizedUsageGroups))
                {
                    // Entries are trimmed and empty ones removed, so "A,,B " yields [A, B].
                    // Duplicates inside one string are not removed.
                    authorizedUsageGroups = r.AuthorizedUsageGroups.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                // The first row for a DOID stores its list as it is, and later rows add only the
                // groups that list does not yet contain.
                if (!result.ContainsKey(routineDoid))
                {
                    result.Add(routineDoid, authorizedUsageGroups);
                    continue;
                }

                var list = result[routineDoid];
                foreach (var agItem in authorizedUsageGroups)
                {
                    if (!list.Contains(agItem))
                    {
                        list.Add(agItem);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same merge as the routine overload, but keyed by parameter code over the parameter
        /// bindings the filter selects for this node.
        /// </summary>
        public IDictionary<string, IList<string>> GetAuthorizedUsageGroups(FilterExpression<IParameterFilter> filter, INode node)
        {
            if (node == null)
            {
                var ex = new ArgumentNullException(nameof(node), $"{nameof(node)} must be supplied");
                log.Error(ex);
                throw ex;
            }

            var result = new Dictionary<string, IList<string>>();

            // The node is wrapped in a new single-node Vehicle because the binding lookup takes a
            // vehicle.
            var vehicle = new Vehicle();
            vehicle.Nodes.Add(node);
            var parameterBindings = cacheContext.GetParameterBindings(filter, vehicle);

            foreach (var p in parameterBindings)
            {
                var parameterCode = p.ParameterCodeFk;
                var authorizedUsageGroups = new List<string>();
                if (!string.IsNullOrEmpty(p.AuthorizedUsageGroups))
                {
                    authorizedUsageGroups = p.AuthorizedUsageGroups.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                // The first binding for a code stores its list, and later bindings for the same
                // code add only the groups not yet present.
                if (!result.ContainsKey(parameterCode))
                {
                    result.Add(parameterCode, authorizedUsageGroups);
                    continue;
                }

                var list = result[parameterCode];
                foreach (var agItem in authorizedUsageGroups)
                {
                    if (!list.Contains(agItem))
                    {
                        list.Add(agItem);
                    }
                }
            }

            return result;
        }
    }
