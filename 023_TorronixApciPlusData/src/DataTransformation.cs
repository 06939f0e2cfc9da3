/*
 * Turns database entity rows into the runtime interfaces used for diagnostics: parameter bindings,
 * metadata, presentation texts, DID info, test definitions, test bindings and diagnostic object
 * group collections. Each method makes one stateless pass over its input and builds a new
 * collection, and the methods share no state. The dictionary returned by
 * CreateDiagnosticObjectGroups has the same type as the dogs argument of CreateParameterMetadata.
 * Routine-based test definitions have their XML data definitions parsed through the Tea2PlusData
 * passed in.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Data.Entities;
using Unit = Torronix.ApciPlus.Data.Entities.Unit;
using DiagnosticObjectGroup = Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup;

namespace Torronix.ApciPlus.Data;

internal static class DataTransformation
{
    /// <summary>
    /// Makes one binding per input row, in input order, without removing duplicates. Endianness and
    /// alignments come from the row's MainSoftware, and preferredReadAccess is passed unchanged to
    /// every binding. Either of the address and DID parts can stay null.
    /// </summary>
    internal static IList<IParameterBinding> CreateBindingResults(IEnumerable<MswToParameter> bindings, ParameterAccessType preferredReadAccess)
    {
        IList<IParameterBinding> results = [];
        foreach (MswToParameter binding in bindings)
        {
            IAddressParameterBinding? addressParameterBinding = null;
            IDIDParameterBinding? didParameterBinding = null;

            MainSoftware actualMainSoftware = binding.MainSoftware;
            // An address binding needs both Address and MemoryId. When both are set, AreaId,
            // DataSize and AddressAccessLevel must also be set, or .Value throws
            // InvalidOperationException.
            if (binding.Address != null)
            {
                if (binding.MemoryId != null)
                {
                    addressParameterBinding
                    = new AddressParameterBinding(new Tea2PlusMemoryRange(binding.MemoryId.Value, binding.AreaId!.Value, (ulong)binding.Address.Value, binding.DataSize!.Value)
                    , actualMainSoftware.IsBigEndian
                    , (int)actualMainSoftware.AddressAlignment2
                    , (int)actualMainSoftware.AddressAlignment4
                    , (int)actualMainSoftware.AddressAlignment8
                    , (int)actualMainSoftware.StructAlignment
                    , binding.AddressAccessLevel!.Value);
                }
            }

            if (binding.DataIdentifier != null)
            {
                // Only an explicit true on the row wins. False or null falls back to the main
                // software, so DidIsBigEndian=false with IsBigEndian=true gives big endian.
                bool dIDIsBigEndian = binding.DidIsBigEndian == true ? true : actualMainSoftware.IsBigEndian;
                // The same DidAccessLevel value fills two constructor arguments, and DidDataSize
                // must be set.
                didParameterBinding = new DIDParameterBinding(binding.DataIdentifier.Value, dIDIsBigEndian, binding.DidAccessLevel!.Value, binding.DidAccessLevel.Value, binding.DidDataSize!.Value);
            }

            results.Add(new ParameterBinding(binding.ParameterCodeFk
            , actualMainSoftware.PartNumberValue
            , binding.RequestMethods
            , binding.UpdateMethods
            , addressParameterBinding
            , didParameterBinding
            , preferredReadAccess
            , binding.DisplayCondition
            , binding.SupportedEnumValues
            , binding.NodeTypesAndNodePositions
            , binding.NodeName));
        }

        return results;
    }

    /// <summary>
    /// Builds one metadata object per parameter through MetadataCreator, sharing units, enums,
    /// formulas and dbKey across all of them. When groups are included, a parameter missing from
    /// dogs gets an empty collection. Null is passed only when groups are excluded.
    /// </summary>
    internal static List<IParameterMetadata> CreateParameterMetadata(List<Parameter> parameters, bool includeDiagnosticObjectGroups, bool includeTranslatedTexts, Dictionary<string, DiagnosticObjectGroupCollection> dogs, Dictionary<string, Unit> units, Dictionary<string, Enum> enums, Dictionary<string, Formula> formulas, string dbKey)
    {
        List<IParameterMetadata> results = [];
        foreach (Parameter? parameter in parameters)
        {
            MetadataCreator metadataCreator;

            if (includeDiagnosticObjectGroups)
            {
                DiagnosticObjectGroupCollection? dogCollection = null;
                if (dogs.TryGetValue(parameter.ParameterCode, out DiagnosticObjectGroupCollection? item))
                {
                    dogCollection = item;
                }
                else
                {
                    dogCollection = new DiagnosticObjectGroupCollection([]);
                }

                metadataCreator = new MetadataCreator(parameter, units, enums, formulas, dogCollection, dbKey);
            }
            else
            {
                metadataCreator = new MetadataCreator(parameter, units, enums, formulas, null, dbKey);
            }

            // Set on each creator before GetMetadata is called.
            metadataCreator.IncludeTranslatedTexts = includeTranslatedTexts;
            results.Add(metadataCreator.GetMetadata());
        }

        return results;
    }

    /// <summary>
    /// Besides the presentations, returns through captionIds every caption and description value
    /// that was handed to them. There are two entries per parameter, caption first, so 3 parameters
    /// give 6 entries.
    /// </summary>
    internal static List<IParameterPresentation> CreateParameterPresentation(List<Parameter> parameters, out List<TextPropertyValue> captionIds)
    {
        List<IParameterPresentation> results = [];
        captionIds = [];
        foreach (Parameter parameter in parameters)
        {
            TextPropertyValue caption = new(parameter.DefaultCaptionValue, parameter.CaptionId);
            TextPropertyValue description = new(parameter.DefaultDescriptionValue, parameter.DescriptionId);

            results.Add(new ParameterPresentation(caption, description, parameter.ParameterCode, parameter.PresentationFlags));
            captionIds.Add(caption);
            captionIds.Add(description);
        }

        return results;
    }

    /// <summary>
    /// Only widens the element type into a new list. The input list is not changed.
    /// </summary>
    internal static List<IParameterDidInfo> CreateParameterDidInfo(List<ParameterDidInfo> parameters)
    {
        List<IParameterDidInfo> results = [];
        foreach (ParameterDidInfo parameter in parameters)
        {
            results.Add(parameter);
        }

        return results;
    }

    /// <summary>
    /// Builds one definition per distinct DiagnosticObjectId, reading each routine's own
    /// SubRoutines and ExecutionStatus. The first routine with a given id wins and later ones are
    /// skipped. Sub-routine 1 always supplies the input. It also supplies the output for
    /// synchronous routines, and the async-start output for asynchronous ones. Texts from the
    /// parsed definitions are appended in input, output, async-start order.
    /// </summary>
    internal static Dictionary<string, ITestDefinition> CreateTestDefinitions(List<Routine> routines, Tea2PlusData dataSource)
    {
        Dictionary<string, ITestDefinition> results = [];
        foreach (Routine routine in routines)
        {
            if (!results.ContainsKey(routine.DiagnosticObjectId))
            {
                // A null IsAutoStop counts as false.
                bool isAutoStop = routine.IsAutoStop ?? false;
                TestDefinition testDefinition = new(routine.DiagnosticObjectId,
                    new TextPropertyValue(routine.DefaultCaption, routine.CaptionId!),
                    new TextPropertyValue(routine.DefaultDescription!, routine.DescriptionId!),
                    isAutoStop, null, null, routine.IsSynchronous ? ExecutionType.Synchronous : ExecutionType.Asynchronous, false);

                string outputDataDefinition;
                string? asyncStartOutputDataDefinition = null;
                if (routine.IsSynchronous)
                {
                    // Single throws InvalidOperationException when no sub-routine, or more than
                    // one, has this Id.
                    outputDataDefinition = routine.SubRoutines.Single(s => s.Id == 1).OutputDataDefinition!;
                }
                else
                {
                    outputDataDefinition = routine.SubRoutines.Single(s => s.Id == 3).OutputDataDefinition!; //Use SubRoutine with Id=3 (Routine result)
                    asyncStartOutputDataDefinition = routine.SubRoutines.Single(s => s.Id == 1).OutputDataDefinition!;
                }

                string inputDataDefinition = routine.SubRoutines.Single(s => s.Id == 1).InputDataDefinition!;

                IValueRecord inputDataDefinintionValueRecord = dataSource.Xml2ValueRecord(inputDataDefinition, out List<TextPropertyValue> inputTexts);
                testDefinition.InputDataDefinition = inputDataDefinintionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(inputTexts);

                IValueRecord outputDataDefintionValueRecord = dataSource.Xml2ValueRecord(outputDataDefinition!, out List<TextPropertyValue> outputTexts);
                testDefinition.OutputDataDefinition = outputDataDefintionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(outputTexts);

                // Also runs for synchronous routines, where the async-start definition is still
                // null and is passed as is.
                IValueRecord asyncStartOutputDataDefinitionValueRecord = dataSource.Xml2ValueRecord(asyncStartOutputDataDefinition!, out List<TextPropertyValue> asyncStartOutputTexts);
                testDefinition.AsyncStartOutputDataDefinition = asyncStartOutputDataDefinitionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(asyncStartOutputTexts);

                // ToDictionary throws ArgumentException if two statuses of the routine share the
                // same byte Id.
                Dictionary<byte, TextPropertyValue> executionStatusValues = routine.ExecutionStatus
                    .Select(x => new { x.Id, property = new TextPropertyValue(x.DefaultCaption, x.CaptionId) })
                    .ToDictionary(k => k.Id, v => v.property);

                testDefinition.EcuSpecificExecutionStatusValues = executionStatusValues;

                // Add cannot collide here because of the ContainsKey check above.
                results.Add(routine.DiagnosticObjectId, testDefinition);
            }
        }

        return results;
    }

    /// <summary>
    /// Same result as the list-based overload, but sub-routines and execution statuses come from
    /// flat context lists. They are matched to the routine by RoutineFk or DiagnosticObjectId
    /// against routineCode.
    /// </summary>
    internal static Dictionary<string, ITestDefinition> CreateTestDefinitions(RoutineContext routineContext, Tea2PlusData dataSource)
    {
        Dictionary<string, ITestDefinition> results = [];
        foreach (Routine routine in routineContext.Routines)
        {
            string routineCode = routine.DiagnosticObjectId;
            if (!results.ContainsKey(routine.DiagnosticObjectId))
            {
                bool isAutoStop = routine.IsAutoStop ?? false;
                TestDefinition testDefinition = new(routine.DiagnosticObjectId,
                    new TextPropertyValue(routine.DefaultCaption, routine.CaptionId!),
                    new TextPropertyValue(routine.DefaultDescription!, routine.DescriptionId!),
                    isAutoStop, null, null, routine.IsSynchronous ? ExecutionType.Synchronous : ExecutionType.Asynchronous, false);

                string outputDataDefinition;
                string? asyncStartOutputDataDefinition = null;
                if (routine.IsSynchronous)
                {
                    outputDataDefinition = routineContext.SubRoutines.Single(s => s.RoutineFk == routineCode && s.Id == 1).OutputDataDefinition!;
                }
                else
                {
                    outputDataDefinition = routineContext.SubRoutines.Single(s => s.RoutineFk == routineCode && s.Id == 3).OutputDataDefinition!; //Use SubRoutine with Id=3 (Routine result)
                    asyncStartOutputDataDefinition = routineContext.SubRoutines.Single(s => s.RoutineFk == routineCode && s.Id == 1).OutputDataDefinition!;
                }

                // Find returns the first match. In both branches above, Single has already
                // required exactly one Id 1 sub-routine for this routine.
                string? inputDataDefinition = routineContext.SubRoutines.Find(s => s.RoutineFk == routineCode && s.Id == 1)?.InputDataDefinition;

                IValueRecord inputDataDefinintionValueRecord = dataSource.Xml2ValueRecord(inputDataDefinition, out List<TextPropertyValue> inputTexts);
                testDefinition.InputDataDefinition = inputDataDefinintionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(inputTexts);

                IValueRecord outputDataDefintionValueRecord = dataSource.Xml2ValueRecord(outputDataDefinition, out List<TextPropertyValue> outputTexts);
                testDefinition.OutputDataDefinition = outputDataDefintionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(outputTexts);

                IValueRecord asyncStartOutputDataDefinitionValueRecord = dataSource.Xml2ValueRecord(asyncStartOutputDataDefinition!, out List<TextPropertyValue> asyncStartOutputTexts);
                testDefinition.AsyncStartOutputDataDefinition = asyncStartOutputDataDefinitionValueRecord;
                testDefinition.DataDefinitionTexts.AddRange(asyncStartOutputTexts);

                // Only statuses whose DiagnosticObjectId equals this routine's code are kept.
                // Duplicate Ids among them throw.
                Dictionary<byte, TextPropertyValue> executionStatusValues = routineContext.ExecutionStatus
                    .Where(s => s.DiagnosticObjectId == routineCode)
                    .Select(x => new { x.Id, property = new TextPropertyValue(x.DefaultCaption, x.CaptionId) })
                    .ToDictionary(k => k.Id, v => v.property);

                testDefinition.EcuSpecificExecutionStatusValues = executionStatusValues;

                results.Add(routine.DiagnosticObjectId, testDefinition);
            }
        }

        return results;
    }

    /// <summary>
    /// Resolves the node's main software part number to an id and reads the node family. It then
    /// keeps the link rows for that id and family that have a matching main software row and
    /// routine, and makes one TestBinding from each, keyed by TestCode.
    /// </summary>
    internal static IDictionary<string, ITestBinding> CreateTestBindings(RoutineContext routineContext, INode node, Tea2PlusData dataSource)
    {
        string[] routineCodes = [.. routineContext.MswToRoutines.Select(m => m.DiagnosticObjectIdFk)];

        string mswValue = node.MswPartnumber;
        int mswId = dataSource.LookupMswId(mswValue);

        // A node that is not a Tea2PlusNode throws ArgumentException before any query runs.
        ushort nodeFamily = node is Tea2PlusNode tea2Node ? tea2Node.Identification.NodeName.NodeFamily : throw new ArgumentException("Wrong node type, should be Tea2PlusNode.", nameof(node));

        // Cross-joins links, main softwares and routines, so the work grows with the product of
        // the three list sizes. A null EstimatedTimeSeconds becomes 0, and seconds are scaled to
        // milliseconds, for example 5 gives 5000. ToDictionary throws ArgumentException when two
        // surviving rows share a TestCode, for instance when a part number occurs twice in
        // MainSoftwares.
        return routineContext.MswToRoutines.SelectMany(msw => routineContext.MainSoftwares,
            (msw, ms) => new { msw, ms })
            .SelectMany(a => routineContext.Routines,
            (a, r) => new { a, r }) // Get Routines
            .Where(a => routineCodes.Contains(a.a.msw.DiagnosticObjectIdFk) 
            && a.a.msw.MainSoftwarePartNumberFk == mswId 
            && a.a.msw.NodeFamily == nodeFamily
            && a.a.ms.PartNumberFk == a.a.msw.MainSoftwarePartNumberFk
            && a.r.DiagnosticObjectId == a.a.msw.DiagnosticObjectIdFk)
            .Select(a => new TestBinding(mswValue, a.a.msw.DiagnosticObjectIdFk, a.a.msw.RoutineIdentifier, a.a.msw.AccessLevel
            , a.a.ms.IsBigEndian
            , (ulong)a.r.EstimatedTimeSeconds!.GetValueOrDefault() * 1000))
            .Cast<ITestBinding>()
            .ToDictionary(r => r.TestCode);
    }

    /// <summary>
    /// Returns one collection per parameter code, filled with the groups linked to it in
    /// queryResults. Each group is built only the first time its Dog.Id is seen and is then reused
    /// for later rows. A duplicate ParameterCode in parameters makes Add throw ArgumentException.
    /// </summary>
    internal static Dictionary<string, DiagnosticObjectGroupCollection> CreateDiagnosticObjectGroups(List<QueryResultObjectGroups> queryResults, List<Parameter> parameters, bool getTranslatedCaptions)
    {
        // Cache keyed by Dog.Id. The caption texts of the first row for an Id decide that group's
        // caption, and later rows' texts are ignored.
        Dictionary<string, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup> dictOfAllDogs = [];
        Dictionary<string, DiagnosticObjectGroupCollection> results = [];

        // Need to add all parameters, because even if a parameter is not connected to any Dog in the database it still needs a DogCollection
        foreach (Parameter parameter in parameters)
        {
            results.Add(parameter.ParameterCode, new DiagnosticObjectGroupCollection([]));
        }

        foreach (QueryResultObjectGroups record in queryResults)
        {
            if (!dictOfAllDogs.TryGetValue(record.Dog.Id, out var group))
            {
                string caption = record.Dog.DefaultCaption;
                // Later non-empty texts override earlier ones: the Dog's default caption, then
                // CaptionTextDefault, then CaptionTextWanted. If CaptionTextWanted is empty but
                // CaptionTextDefault is set, CaptionTextDefault is used.
                if (getTranslatedCaptions)
                {
                    if (!string.IsNullOrEmpty(record.CaptionTextDefault))
                    {
                        caption = record.CaptionTextDefault;
                    }

                    if (!string.IsNullOrEmpty(record.CaptionTextWanted))
                    {
                        caption = record.CaptionTextWanted;
                    }

                    // The chosen caption fills both text arguments, and the group is marked as
                    // translated.
                    group = new Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup(record.Dog.Id, record.Dog.Type, new(caption, caption, record.Dog.CaptionId));
                    group.AreTextsTranslated = true;
                }
                else
                {
                    // Without translation, only the Dog's default caption and caption id are used.
                    group = new Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup(record.Dog.Id, record.Dog.Type, new(record.Dog.DefaultCaption, record.Dog.CaptionId));
                }

                dictOfAllDogs.Add(record.Dog.Id, group);
            }

            DiagnosticObjectGroupCollection? dogCollection = null;
            if (results.TryGetValue(record.ParameterCode, out var dogCollection2))
            {
                dogCollection = dogCollection2;
            }
            else
            {
                // This should never happen because the parameters List contains all the parameters and all of these have already been added to the results dictionary.
                dogCollection = new DiagnosticObjectGroupCollection([]);
                // Adds a parameter code that was not in parameters, so the result can hold keys
                // beyond that list.
                results.Add(record.ParameterCode, dogCollection);
            }

            // One Add per query row, so a group reaches a parameter once for every row linking
            // them.
            dogCollection.Add(group);
        }

        return results;
    }
}
