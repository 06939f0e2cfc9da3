/*
 * Runs a parameter request as an ordered chain of subtasks. It loads parameter properties from a
 * data source, optionally looks up the display-condition and relation partners of those
 * parameters, loads the partners' properties too, and then reads values over the connection.
 * Bridge callbacks pass data between consecutive subtasks: they narrow the second properties
 * task's filter to partner codes not yet fetched, and they merge both properties results into the
 * read task's list. Partner codes are recorded in relatedParameterCodes, so those parameters go
 * into the ParameterContext instead of the returned results. PopProgressItems can drain values
 * incrementally, while GetResult merges per-node values, reports conflicts and partial failures,
 * fills the context and caches the final ParameterResults.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class ParameterRequestTask : SequentialTaskSet
    {
        /// <summary>
        /// Maps each requested parameter code to the display-condition expression returned by the
        /// display condition task. FindCoupledParameters fills it; PopItems uses its keys to
        /// postpone codes, and PopulateContext uses it to attach conditions to parameters.
        /// </summary>
        private readonly Dictionary<string, string> displayConditions = new Dictionary<string, string>();
        /// <summary>
        /// Codes fetched only because another parameter's display condition or relation refers to
        /// them. They are left out of popped items and of the result, and are put into the
        /// context's related parameters instead. FindCoupledParameters replaces this list and
        /// AddParametersFromRelationDataTask appends to it, which fits the order in which their
        /// bridges are added.
        /// </summary>
        private List<string> relatedParameterCodes = new List<string>();
        /// <summary>
        /// Relations returned by the relation task. PopItems postpones their Less and Greater
        /// codes, and those not touching an erroneous code are passed to the context.
        /// </summary>
        private IList<Relation> relations = new List<Relation>();
        /// <summary>
        /// Reverse index from a code referenced in a display condition to the codes whose condition
        /// references it, so an error on the referenced code can drop its dependents in
        /// PopulateContext. Example: if the conditions of A and B both mention X, X maps to [A, B].
        /// </summary>
        private readonly Dictionary<string, List<string>> coupledCodeToDependentCodes =
            new Dictionary<string, List<string>>();

        /// <summary>
        /// Popped parameters held back because a display condition or relation may still remove
        /// them; they are released at the final pop only if they appear in the result.
        /// </summary>
        private readonly List<Tea2Parameter> postponedResult = new List<Tea2Parameter>();


        /// <summary>
        /// Makes PopProgressItems hand out the whole result only once when there is no read task.
        /// </summary>
        private bool popped = false;
        private readonly ParameterPropertiesDataTask parameterpropertiesTask;
        /// <summary>
        /// Created only when the context scope asks for coupled or related parameters; otherwise it
        /// stays null and is never added to the chain.
        /// </summary>
        private readonly ParameterPropertiesDataTask secondParameterPropertiesTask;
        /// <summary>
        /// Used to build parameters in GetResult when no values are read.
        /// </summary>
        private readonly GlobalData globaldata;
        /// <summary>
        /// Cached by GetResult; later calls on a completed task return this object with the current
        /// context assigned.
        /// </summary>
        private ParameterResults? result;
        /// <summary>
        /// Null when the Value property was not requested; GetProgress, PopProgressItems and
        /// GetResult each take a different path on that.
        /// </summary>
        private readonly ReadValuesTask? readValueTask;
        private readonly ParameterContext? context;
        private readonly IParameterFilter? localFilter;

        /// <summary>
        /// Entries are added in the order the data flows. With both scopes active the chain is:
        /// Cliff, properties, bridge to read, bridge to display conditions, display conditions,
        /// bridge to second properties, bridge to relations, relations, bridge to second
        /// properties, second properties, bridge to read, read. Each bridge sits after its source
        /// task and before its target.
        /// </summary>
        internal ParameterRequestTask(List<Tea2Node> nodes, IParameterProperties props, IParameterFilter? filter,
                                      IParameterDataSource dataSource, IConnection connection,
                                      bool abortOnError, ParameterContext? context, bool useParameterCache, int priority)
            : base(priority)
        {
            this.context = context;
            // Only the GlobalData handed to the read task gets the translate setting; the one
            // built at the end for GetResult does not.
            bool translate = props.HasFlag(ParameterProperty.TranslatedTexts);
            this.localFilter = filter;

            Add(new Cliff(this, () => { }));
            parameterpropertiesTask = new ParameterPropertiesDataTask(dataSource, props, localFilter, abortOnError, priority);
            Add(parameterpropertiesTask);
            // Values, and with them all coupling and relation work, are handled only when the
            // Value property is requested; otherwise the chain ends with the first properties
            // task.
            if (Flag.HasFlag((int)props.Flags, (int)ParameterProperty.Value))
            {
                readValueTask = new ReadValuesTask(connection, new GlobalData(dataSource, translate), abortOnError, useParameterCache, priority);
                // This bridge comes first so the first-phase parameters seed the read task's
                // ParametersToRead; the later bridge from the second properties task merges
                // partner parameters into that same set.
                Add(new Bridge<ParameterPropertiesDataTask, ReadValuesTask>(
                     parameterpropertiesTask,
                     readValueTask,
                    SetParametersToRead));

                // Display or Both scope adds a display-condition lookup on the first-phase codes,
                // whose results narrow the second properties task to the codes those conditions
                // reference.
                if (NeedToHandleCoupledParameter())
                {
                    this.secondParameterPropertiesTask = new ParameterPropertiesDataTask(dataSource, props, localFilter, abortOnError, priority);
                    var displayConditionTask = new DisplayConditionTask(dataSource, localFilter as ParameterFilter, priority);

                    Add(new Bridge<ParameterPropertiesDataTask, DisplayConditionTask>(
                        parameterpropertiesTask,
                        displayConditionTask,
                        SetParametersToGetDisplayConditions));

                    Add(displayConditionTask);

                    Add(new Bridge<DisplayConditionTask, ParameterPropertiesDataTask>(
                        displayConditionTask,
                        secondParameterPropertiesTask,
                        FindCoupledParameters));
                }

                // Validation or Both scope adds a relation lookup. When both scopes apply it
                // reuses the second properties task, so FindCoupledParameters has already narrowed
                // that task's filter before AddParametersFromRelationDataTask reads it.
                if (NeedtoHandleParameterRelation())
                {
                    if (secondParameterPropertiesTask == null)
                    {
                        this.secondParameterPropertiesTask = new ParameterPropertiesDataTask(dataSource, props, localFilter as ParameterFilter, abortOnError, priority);
                    }

                    var parameterRelationDataTask = new ParameterRelationDataTask(dataSource, localFilter as ParameterFilter, priority);

                    Add(new Bridge<ParameterPropertiesDataTask, ParameterRelationDataTask>(
                        parameterpropertiesTask,
                        parameterRelationDataTask,
                        SetParametersToGetRelations));

                    Add(parameterRelationDataTask);

                    Add(new Bridge<ParameterRelationDataTask, ParameterPropertiesDataTask>(
                        parameterRelationDataTask,
                        secondParameterPropertiesTask,
                        AddParametersFromRelationDataTask));
                }
                // The second task is added after every bridge that sets its filter, and its output
                // is merged into the read list before reading starts.
                if (secondParameterPropertiesTask != null)
                {
                    Add(secondParameterPropertiesTask);
                    Add(new Bridge<ParameterPropertiesDataTask, ReadValuesTask>(
                         secondParameterPropertiesTask,
                         readValueTask,
                        SetParametersToRead));
                }

                // Added last so values are read only after every properties phase has filled
                // ParametersToRead.
                Add(readValueTask);
            }

            // Built without the translate setting; used only for parameters created when no values
            // are read.
            globaldata = new GlobalData(dataSource);
            ProgressTracker = new SequenceProgressTracker(this);
        }

        /// <summary>
        /// Hands the relation task the binding of every parameter found in the first phase, across
        /// all nodes; a code found on several nodes contributes one binding per node.
        /// </summary>
        private void SetParametersToGetRelations(ParameterPropertiesDataTask from, ParameterRelationDataTask to)
        {
            var exceptions = new List<ParameterException>();
            var parameters = from.GetResult(exceptions);
            var listOfParamBindings = new List<ParameterBinding>();

            foreach (var nodeDict in parameters.ParameterProperties)
            {
                foreach (var parameter in nodeDict.Value)
                {
                    listOfParamBindings.Add(parameter.Value.ParameterBinding);
                }
            }
            to.ListOfParameterBindings = listOfParamBindings;
        }

        /// <summary>
        /// Adds the relation task's partner codes to relatedParameterCodes without duplicates. It
        /// then rebuilds the second properties task's filter as the union of that filter's current
        /// codes and the new codes, both minus codes the first phase already loaded. Example: first
        /// phase loaded [A], current filter [A, X], relations name [A, Y]; the filter becomes [X,
        /// Y]. When RelatedParameterCodes is null, the filter and relations stay as they were.
        /// </summary>
        private void AddParametersFromRelationDataTask(ParameterRelationDataTask from, ParameterPropertiesDataTask to)
        {
            var relationResult = from.GetResult();
            var myParameterCodes = GetParameterCodes();
            if (relationResult.RelatedParameterCodes != null)
            {
                foreach (string s in relationResult.RelatedParameterCodes)
                {
                    if (!relatedParameterCodes.Contains(s))
                    {
                        relatedParameterCodes.Add(s);
                    }
                }

                var codesToGet = relationResult.RelatedParameterCodes.Where(c => !myParameterCodes.Contains(c)).ToList();

                // When the display branch ran, this is the filter FindCoupledParameters set;
                // otherwise it is the filter the task was constructed with.
                var filterFromPreviousPropertiesTask = secondParameterPropertiesTask.Filter as ParameterFilter;
                if (filterFromPreviousPropertiesTask == null)
                {
                    filterFromPreviousPropertiesTask = new ParameterFilter();
                }
                var codes = filterFromPreviousPropertiesTask.ParameterCodes.Where(c => !myParameterCodes.Contains(c)).ToList();

                var codesOnlyFromNewest = codesToGet.Where(code => !codes.Contains(code));
                foreach (string code in codesOnlyFromNewest)
                {
                    codes.Add(code);
                }
                this.relations = relationResult.Relations;

                // When nothing new remains, a fresh empty ParameterFilter replaces the filter, so
                // the second task does not keep the codes it held before.
                if (codes.Count == 0)
                {
                    secondParameterPropertiesTask.Filter = new ParameterFilter();
                    return;
                }

                // Keeps the Msws of the caller's filter and swaps in the partner codes;
                // localFilter must be a ParameterFilter here or the cast throws.
                var newFilter = new ParameterFilter(((ParameterFilter)localFilter!).Msws, codes);
                secondParameterPropertiesTask.Filter = newFilter;
            }

        }

        /// <summary>
        /// True only with a context whose scope is Display or Both.
        /// </summary>
        private bool NeedToHandleCoupledParameter()
        {
            return context != null &&
                   (context.Scope == ParameterContext.ParameterContextScope.Display ||
                    context.Scope == ParameterContext.ParameterContextScope.Both);
        }

        /// <summary>
        /// True only with a context whose scope is Validation or Both; both checks hold for Both.
        /// </summary>
        private bool NeedtoHandleParameterRelation()
        {
            return context != null &&
                (context.Scope == ParameterContext.ParameterContextScope.Validation ||
                 context.Scope == ParameterContext.ParameterContextScope.Both);
        }

        /// <summary>
        /// Records each code's display condition, extracts the codes each condition refers to and
        /// indexes them in coupledCodeToDependentCodes. It then points the second properties task
        /// at the referenced codes the first phase did not already load, and those codes replace
        /// relatedParameterCodes. Example: conditions {A: "(X.1 == 2)", B: "(A.1 &gt; 0)"} with A
        /// and B loaded give referenced [X, A], so the filter asks only for X.
        /// </summary>
        private void
            FindCoupledParameters(DisplayConditionTask from, ParameterPropertiesDataTask to)
        {
            var allCouldBeCoupledCodes = new List<string>();

            IDictionary<string, string> displayConditions = from.GetResult();
            foreach (var displayCondition in displayConditions)
            {
                var code = displayCondition.Key;
                var expression = displayCondition.Value;

                // Dictionary.Add throws on a code already recorded, so this callback is expected
                // to run once per task.
                this.displayConditions.Add(code, expression);

                List<string> coupledParameterCodes = FindCoupledParameterCodes(expression);
                allCouldBeCoupledCodes.AddRange(coupledParameterCodes);

                foreach (string c in coupledParameterCodes)
                {
                    if (!coupledCodeToDependentCodes.TryGetValue(c, out List<string>? dependentCodes))
                    {
                        dependentCodes = new List<string>();
                        coupledCodeToDependentCodes.Add(c, dependentCodes);
                    }
                    dependentCodes.Add(code);
                }
            }
            var myParameterCodes = GetParameterCodes();
            var codesNotFetchedByCouplingMyself =
                allCouldBeCoupledCodes.Where(c => !myParameterCodes.Contains(c)).Distinct().ToList();

            // Nothing to fetch: an empty filter is set and relatedParameterCodes keeps its
            // previous contents.
            if (codesNotFetchedByCouplingMyself.Count == 0)
            {
                var newFilter = new ParameterFilter();
                this.secondParameterPropertiesTask.Filter = newFilter;
                return;
            }
            this.relatedParameterCodes = codesNotFetchedByCouplingMyself;
            var parameterFilter = new ParameterFilter(((ParameterFilter)localFilter!).Msws, codesNotFetchedByCouplingMyself);

            this.secondParameterPropertiesTask.Filter = parameterFilter;
        }

        /// <summary>
        /// Returns the distinct codes referenced by one condition, or an empty list for a null or
        /// empty condition.
        /// </summary>
        private List<string> FindCoupledParameterCodes(string? expression)
        {
            var coupledParameterCodes = new List<string>();
            // Find parametercodes
            if (!string.IsNullOrEmpty(expression))
            {
                coupledParameterCodes.AddRange(FindParameterCode(expression).Distinct());
            }
            return coupledParameterCodes;
        }

        /// <summary>
        /// Treats each piece after splitting on "(" as a possible reference and takes the token
        /// before its first delimiter, keeping it only if it is shorter than six characters.
        /// Example: "(A1.m == 3) &amp;&amp; (B22:x &gt; 1)" splits into "A1.m == 3) &amp;&amp; "
        /// and "B22:x &gt; 1)", whose leading tokens give [A1, B22]. Text before the first "(" is
        /// checked the same way. Duplicates are kept; callers apply Distinct.
        /// </summary>
        internal static List<string> FindParameterCode(string displayCondition) 
        {
            // split on "(" removes all parameter nodecode constructions, path, nodecode.msws, ignoring self-references
            var parameterCodes = new List<string>();
            string[] split = displayCondition.Split(["("], StringSplitOptions.RemoveEmptyEntries);
            foreach (var expression in split)
            {
                if (split[0] == expression && expression.Contains('(')) // ignore self reference (and its paths)
                {
                    continue;
                }
                // Any of these characters ends the leading token, so "A1.m", "A1:x", "A1[0]", "A1
                // == 2" and "A1!=2" all yield A1.
                char[] delimiters = [':', '.', '[', ']', '<', '>', ' ', ')', '=', '!'];
                var expressionelements = expression.Split(delimiters);
                if (expressionelements.Length <= 0)
                {
                    continue;
                }
                if (expressionelements[0].Length < 6)                    // expression starts with parametercode
                {
                    parameterCodes.Add(expressionelements[0]);
                }
            }
            return parameterCodes;
        }

        /// <summary>
        /// Reads the first properties task's result again on each call and returns the distinct
        /// codes, across all nodes, whose binding has a ParameterStruct. These are the
        /// already-loaded codes that partner lookups subtract. Errors in that result are ignored
        /// here.
        /// </summary>
        private List<string> GetParameterCodes()
        {
            var propertyExceptions = new List<ParameterException>();
            var firstParameterProperties = parameterpropertiesTask.GetResult(propertyExceptions);
            var parameterCodes = new List<string>();

            foreach (var nodeEntry in firstParameterProperties.ParameterProperties) // <nodenbr, parameter>
            {
                parameterCodes.AddRange(from parameter in nodeEntry.Value
                                        where parameter.Value.ParameterBinding.ParameterStruct != null
                                        select parameter.Key);
            }

            return parameterCodes.Distinct().ToList();
        }

        /// <summary>
        /// Asks the display condition task for the conditions of exactly the codes loaded in the
        /// first phase.
        /// </summary>
        private void SetParametersToGetDisplayConditions(ParameterPropertiesDataTask from, DisplayConditionTask to)
        {
            to.ParameterCodes = GetParameterCodes();
        }

        /// <summary>
        /// Runs twice when a second properties task exists: first it seeds the read task's
        /// ParametersToRead, then it merges in the second phase. A node not yet present is added
        /// whole; for a known node, only codes it does not yet hold are added, so an existing entry
        /// is never replaced. A null properties result is replaced by a fresh
        /// ParameterPropertiesData.
        /// </summary>
        private void SetParametersToRead(ParameterPropertiesDataTask from, ReadValuesTask to)
        {
            var exceptions = new List<ParameterException>();
            var parameters = from.GetResult(exceptions);
            var parameterData = new ParameterPropertiesData();
            if (parameters != null)
            {
                parameterData.ParameterProperties = parameters.ParameterProperties;
            }

            var previousParameters = this.readValueTask!.ParametersToRead;
            if (previousParameters == null)
            {
                previousParameters = parameterData;
            }
            else
            {
                foreach (var parameter in parameterData.ParameterProperties)
                {
                    if (!previousParameters.ParameterProperties.ContainsKey(parameter.Key))
                    {
                        previousParameters.ParameterProperties.Add(parameter.Key, parameter.Value);
                    }
                    else
                    {
                        foreach (var parameterNode in parameter.Value)
                        {
                            if (!previousParameters.ParameterProperties[parameter.Key].ContainsKey(parameterNode.Key))
                            {
                                previousParameters.ParameterProperties[parameter.Key].Add(parameterNode.Key, parameterNode.Value);
                            }
                        }
                    }
                }
            }

            this.readValueTask.ParametersToRead = previousParameters;
        }

        /// <summary>
        /// Reports 1% until the first properties task completes, then 100% when no values are read,
        /// otherwise 30% plus 70% of the read task's progress. The display, relation and second
        /// properties phases add nothing. Example: read task at 50% gives 30 + 35 = 65; at 33% it
        /// gives 53.1, truncated to 53.
        /// </summary>
        public override Progress GetProgress()
        {
            double percentage = 1;
            if (parameterpropertiesTask.State == TaskState.Completed)
            {
                if (readValueTask == null)
                {
                    percentage = 100;
                }
                else
                {
                    percentage = 30 + (0.7 * readValueTask.GetProgress().Percentage);
                }
            }

            return new Progress((int)percentage);
        }

        /// <summary>
        /// With a read task, returns the values popped since the last call. Without one, nothing is
        /// streamed, and the whole result is returned once after completion, guarded by popped.
        /// Returns null when there is nothing to hand out.
        /// </summary>
        public override object? PopProgressItems()
        {
            if (readValueTask != null)
            {
                return PopItems();
            }

            if (State == TaskState.Completed && !popped)
            {
                popped = true;
                return GetResult().Cast<Tea2Parameter>().ToList();
            }
            return null;
        }

        /// <summary>
        /// Merges the values the read task produced since the last pop into one parameter per code.
        /// It drops partner codes, drops codes whose values differ between nodes in this batch, and
        /// moves codes listed in displayConditions or in a relation into postponedResult. Once
        /// IsDone reports true, each postponed parameter is released only if its Id is in the final
        /// result, so parameters that errors or display conditions removed are never popped.
        /// </summary>
        private List<Tea2Parameter>? PopItems()
        {
            var dict = new Dictionary<string, Tea2Parameter>();
            var nodeParameters = readValueTask!.PopItems();
            var conflictIds = new List<Tea2ParameterId>(); // conflicts when adding a new parameter is that the value differs
            foreach (var nodeEntry in nodeParameters)
            {
                var nodeId = nodeEntry.Key;
                var currentNodeParameters = new Tea2NodeId(nodeId);
                var parameters = nodeEntry.Value;
                // Partner codes serve only the context and are never streamed.
                foreach (var parameter in parameters.Where(p => !relatedParameterCodes.Contains(p.Id.Code)))
                {
                    if (!dict.TryGetValue(parameter.Id.Code, out var entry))
                    {
                        // The first node seen for a code registers the parameter under itself;
                        // later nodes with an equal value are added to that same entry.
                        parameter.nodeParameters.TryAdd(currentNodeParameters, parameter);
                        dict.Add(parameter.Id.Code, parameter);
                    }
                    else if (!entry.Value.Equals(parameter.Value))
                    {
                        // A value differing from the first node's marks a conflict; the code is
                        // removed after the loop even if other nodes agreed with the first.
                        conflictIds.Add(parameter.Id);
                    }
                    else
                    {
                        entry.nodeParameters.TryAdd(currentNodeParameters, parameter);
                    }
                }
            }

            foreach (var conflictId in conflictIds)
            {
                dict.Remove(conflictId.Code);
            }

            // Codes with a display condition and both sides of every relation are held back until
            // the end.
            var codesToPostpone = this.displayConditions.Keys.ToList();
            codesToPostpone.AddRange(from r in relations select r.Less);
            codesToPostpone.AddRange(from r in relations select r.Greater);

            var poppedParameters = dict.Values.ToList();
            foreach (var parameter in poppedParameters.ToList().Where(parameter => codesToPostpone.Contains(parameter.Id.Code)))
            {
                postponedResult.Add(parameter);
                poppedParameters.Remove(parameter);
            }

            // On the final pop GetResult builds the result; if it throws, nothing is released and
            // the postponed parameters are discarded.
            if (IsDone() && postponedResult.Count != 0)
            {
                ParameterResults? popResult = null;
                try
                {
                    popResult = GetResult();
                }
                catch
                {
                }
                var parametersToReturnNow = new List<Tea2Parameter>();
                if (popResult is not null)
                {
                    foreach (var parameter in popResult)
                    {
                        // Matching by Id releases a postponed item only if it survived conflict,
                        // error and display-condition filtering in GetResult.
                        var postponedParameter = postponedResult.FirstOrDefault(p => p.Id.Equals(parameter.Id));
                        if (postponedParameter != null)
                        {
                            parametersToReturnNow.Add(postponedParameter);
                        }
                    }
                }
                postponedResult.Clear();
                poppedParameters.AddRange(parametersToReturnNow);
            }


            // Null rather than an empty list tells the caller there is nothing new.
            if (poppedParameters.Count == 0)
            {
                return null;
            }
            return poppedParameters;
        }

        /// <summary>
        /// Writes this request's parameters into the context: partner codes go to relatedParameters
        /// and the rest to requestedParameters, each replacing any entry with the same code. A code
        /// is not re-added when its display condition references an erroneous code or when it sits
        /// on either side of a relation touching one. Relations touching an erroneous code are not
        /// passed on.
        /// </summary>
        public void PopulateContext(List<Tea2Parameter> parameters, List<ParameterException> errors)
        {
            var erronousCodes = errors.Select(e => e.ParameterId.Code).ToList();
            // Example: an error on X with X mapped to [A, B] yields [A, B]; a relation whose Less
            // is X and Greater is Y then adds X and Y.
            var erronousCodesAndDependentCodes = coupledCodeToDependentCodes.Where(kvp => erronousCodes.Contains(kvp.Key)).SelectMany(e => e.Value).ToList();

            var erronousRelations = relations.Where(r => erronousCodes.Contains(r.Less) || erronousCodes.Contains(r.Greater)).ToList();
            erronousCodesAndDependentCodes.AddRange(erronousRelations.Select(r => r.Less));
            erronousCodesAndDependentCodes.AddRange(erronousRelations.Select(r => r.Greater));


            foreach (var parameter in parameters)
            {
                if (relatedParameterCodes.Contains(parameter.Id.Code))
                {
                    var existingRelatedParameter = context!.relatedParameters.FirstOrDefault(p => p.Id.Code == parameter.Id.Code);
                    if (existingRelatedParameter != null)
                    {
                        context!.relatedParameters.Remove(existingRelatedParameter);
                    }
                    if (!erronousCodesAndDependentCodes.Contains(parameter.Id.Code))
                    {
                        context!.relatedParameters.Add(parameter);
                    }
                }
                else
                {
                    if (displayConditions.TryGetValue(parameter.Id.Code, out var displayCondition))
                    {
                        parameter.DisplayCondition = displayCondition;

                        // temporary solution for instant visibility
                        if (!string.IsNullOrEmpty(displayCondition))
                        {
                            parameter.GUIVisible = false;
                        }
                    }

                    // An entry with this code already in the context keeps its condition: a
                    // different new condition is combined with it, so old "A==1" and new "B>0"
                    // become "(A==1) && (B>0)". When this request has no condition for the code,
                    // displayCondition is null and the parameter keeps the DisplayCondition it
                    // already had.
                    var existingRequestedParameter = (Tea2Parameter?)context!.requestedParameters.FirstOrDefault(p => p.Id.Code == parameter.Id.Code);
                    if (existingRequestedParameter != null)
                    {
                        var existingDisplayCondition = existingRequestedParameter.DisplayCondition;
                        if (displayCondition != null && displayCondition != existingDisplayCondition)
                        {
                            displayCondition = $"({existingDisplayCondition}) && ({displayCondition})";
                            parameter.DisplayCondition = displayCondition;
                        }
                        // The old entry is removed even if the new one is then withheld as
                        // erroneous.
                        context!.requestedParameters.Remove(existingRequestedParameter);


                    }
                    if (!erronousCodesAndDependentCodes.Contains(parameter.Id.Code))
                    {
                        context!.requestedParameters.Add(parameter);
                    }
                }
            }
            var contextRelations = new RelationCollection(relations.Where(r => !erronousCodes.Contains(r.Less) && !erronousCodes.Contains(r.Greater)));

            // AddRelations when the context already holds relations, SetRelations when it has
            // none.
            if (context!.Relations.Count != 0)
            {
                context.AddRelations(contextRelations);
            }
            else
            {
                context.SetRelations(contextRelations);
            }
        }

        /// <summary>
        /// Needs result to be set, so it runs only at the end of GetResult. Display-condition
        /// errors reported by the context remove the failing requested parameters and the partner
        /// parameters only they referred to; the errors are then added to the result.
        /// </summary>
        public void ApplyDisplayConditions(List<Tea2Parameter> parameters)
        {
            var parametersWithDisplayConditionError = result!.ParameterContext!.ApplyDisplayConditions();
            if (parametersWithDisplayConditionError.Count != 0)
            {
                RemoveParametersWithDisplayConditionsErrors(parametersWithDisplayConditionError.Select(e => e.ParameterId.Code).ToList(), result.ParameterContext, parameters.Cast<IParameter>().ToList());
                result.AddErrorRange(parametersWithDisplayConditionError);
            }
        }

        /// <summary>
        /// Removes the failing requested codes from the context, together with partner codes that
        /// no surviving parameter's condition refers to.
        /// </summary>
        internal static void RemoveParametersWithDisplayConditionsErrors(List<string> errorParamCodes, ParameterContext context, List<IParameter> allParams)
        {
            context.RemoveRelatedParameters(GetCoupledParameters(errorParamCodes, allParams));
            context.RemoveRequestedParameters(errorParamCodes);
        }

        /// <summary>
        /// For each failing code, takes the codes its condition refers to, and keeps one only if
        /// every parameter whose condition mentions it is also failing. Example: failing [A] with A
        /// referring to X; if only A mentions X, X is returned, but if B's condition also mentions
        /// X, it is not. A code can appear more than once when several failing codes refer to it.
        /// </summary>
        private static List<string> GetCoupledParameters(List<string> paramCodes, List<IParameter> allParams)
        {
            var coupledParameterCodes = new List<string>();
            foreach (string paraCode in paramCodes)
            {
                var couplingParameterCodes = GetCoupledParameters(paraCode, allParams);
                foreach (string couplingParameterCode in couplingParameterCodes)
                {
                    bool isOk = true;
                    foreach (string couplingcouplingParameterCode in GetCoupledTo(couplingParameterCode, allParams))
                    {
                        if (!paramCodes.Contains(couplingcouplingParameterCode))
                        {
                            isOk = false;
                        }
                    }

                    if (isOk)
                    {
                        coupledParameterCodes.Add(couplingParameterCode);
                    }
                }
            }

            return coupledParameterCodes;
        }

        /// <summary>
        /// First throws when no parameter has this code, so every failing code must be present in
        /// allParams.
        /// </summary>
        private static List<string> GetCoupledParameters(string paraCode, List<IParameter> allParams)
        {
            var coupledParameterCodes = new List<string>();
            var param = allParams.First(p => p.Id.Code.Equals(paraCode));

            coupledParameterCodes.AddRange(FindParameterCode(param.DisplayCondition).Distinct());
            return coupledParameterCodes;
        }

        /// <summary>
        /// Matches by substring of the condition text, not by parsed codes.
        /// </summary>
        private static List<string> GetCoupledTo(string code, List<IParameter> allParams)
        {
            return allParams.Where(p => p.DisplayCondition.Contains(code)).Select(p => p.Id.Code).ToList();
        }

        /// <summary>
        /// Throws the first exception of a failed task, and returns the cached result once one is
        /// built. Otherwise it builds one Tea2Parameter per code across nodes, either from
        /// properties alone or from read values with conflict and partial-failure reporting. It
        /// then updates the context, leaves partner codes out of the returned parameters and, for
        /// display scope, applies display conditions to the cached result.
        /// </summary>
        public ParameterResults GetResult()
        {
            var propertyExceptions = new List<ParameterException>();
            var globalErrors = new List<ParameterException>();
            var parameters = new List<Tea2Parameter>();
            var nodeFingerprints = new Dictionary<Tea2NodeId, List<Fingerprint>>();

            if (State == TaskState.Failed)
            {
                var exception = GetFirstException();
                AssertNotNull(exception);
                throw exception;
            }

            if (State == TaskState.Completed)
            {
                if (result != null)
                {
                    result.ParameterContext = context;
                    return result;
                }

                // Without values each node's properties become a parameter; the first node's
                // instance represents the code, and later nodes add their own instance to its
                // nodeParameters.
                if (readValueTask == null) // no need to get propertyvalues
                {
                    var nodeParameters = parameterpropertiesTask.GetResult(globalErrors); // <nodenbr, parameters>

                    foreach (var nodeEntry in nodeParameters.ParameterProperties) // <nodenbr, parameters>
                    {
                        foreach (var parameterData in nodeEntry.Value) // <paramcode, ParameterData>
                        {
                            var existingParameter = parameters.FirstOrDefault(p => p.Id.Code.Equals(parameterData.Key));
                            if (existingParameter == null)
                            {
                                Tea2Parameter newParameter;
                                // Parameters without a binding are built from type, caption and
                                // description only; with a binding, globaldata is passed as well.
                                if (parameterData.Value.ParameterBinding == null)
                                {
                                    newParameter = Tea2Parameter.CreateTea2Parameter(parameterData.Key, parameterData.Value.ParameterType,
                                        parameterData.Value.Caption, parameterData.Value.Description);
                                }
                                else
                                {
                                    newParameter =
                                    Tea2Parameter.CreateTea2Parameter(parameterData.Key, parameterData.Value.ParameterBinding,
                                        parameterData.Value.Caption, parameterData.Value.Description, globaldata);
                                }

                                newParameter.nodeParameters.Add(new Tea2NodeId(nodeEntry.Key), newParameter);
                                parameters.Add(newParameter);
                            }
                            else
                            {
                                existingParameter.nodeParameters.Add(new Tea2NodeId(nodeEntry.Key),
                                    parameterData.Value.ParameterBinding == null
                                        ? Tea2Parameter.CreateTea2Parameter(parameterData.Key,
                                            parameterData.Value.ParameterType, parameterData.Value.Caption,
                                            parameterData.Value.Description)
                                        : Tea2Parameter.CreateTea2Parameter(parameterData.Key,
                                            parameterData.Value.ParameterBinding, parameterData.Value.Caption,
                                            parameterData.Value.Description, globaldata));
                            }
                        }
                    }
                }
                else
                {
                    var existingParameters = new Dictionary<string, Tea2Parameter>();
                    // Each node entry pairs its parameters (first) with its fingerprints (second).
                    var nodeParameters = readValueTask.GetResult(propertyExceptions); // <nodenbr, <parameterId, parameterValue>
                    var conflictIds = new List<Tea2ParameterId>();
                    var conflictAndPartialFailIds = new List<Tea2ParameterId>();
                    var nodesResultedInParameterResult = new List<Tea2NodeId>();

                    nodesResultedInParameterResult.AddRange(nodeParameters.Select(t => new Tea2NodeId(t.Key)).Distinct().ToList());
                    // With results from more than one node, every parameter that has an exception
                    // is withheld and later reported as a partial failure naming the nodes that
                    // did and did not deliver it. With a single node, the read errors are reported
                    // as they are.
                    if (nodesResultedInParameterResult.Count > 1)
                    {
                        foreach (var e in propertyExceptions)
                        {
                            conflictAndPartialFailIds.Add((Tea2ParameterId)e.ParameterId);
                        }
                    }
                    else
                    {
                        globalErrors = propertyExceptions;
                    }


                    foreach (var nodeEntry in nodeParameters) // <nodenbr, parameters>
                    {
                        foreach (var parameter in nodeEntry.Value.first) // <paramcode, ParameterValue>
                        {
                            if (!conflictAndPartialFailIds.Contains(parameter.Id)) //Remove the conflicts and fail parts of them from the output list
                            {
                                if (!existingParameters.TryGetValue(parameter.Id.Code, out var existingParameter))
                                {
                                    // The ContainsKey guards keep a node from being registered
                                    // twice for one code.
                                    if (!parameter.nodeParameters.ContainsKey(new Tea2NodeId(nodeEntry.Key)))
                                        parameter.nodeParameters.Add(new Tea2NodeId(nodeEntry.Key), parameter);
                                    existingParameters.Add(parameter.Id.Code, parameter);
                                }
                                else if (!existingParameter.Value.Equals(parameter.Value))
                                {
                                    // A differing value on another node marks a conflict; the code
                                    // is removed after the loop.
                                    conflictIds.Add(parameter.Id);
                                }
                                else if (!existingParameter.nodeParameters.ContainsKey(new Tea2NodeId(nodeEntry.Key)))
                                {
                                    existingParameter.nodeParameters.Add(new Tea2NodeId(nodeEntry.Key), parameter);
                                }

                            }
                        }

                        // Fingerprints are kept per node whether or not that node's parameters
                        // survived.
                        nodeFingerprints.Add(new Tea2NodeId(nodeEntry.Key), nodeEntry.Value.second);
                    }

                    foreach (var conflictId in conflictIds)
                    {
                        existingParameters.Remove(conflictId.Code);
                    }
                    // Each conflict is reported once per Id, listing every node's own parameter so
                    // the caller can see which node held which value.
                    if (conflictIds.Count > 0)
                    {
                        var conflicts = conflictIds.ToArray();
                        var grouping = from t in nodeParameters
                                       from p in t.Value.first
                                       where conflicts.Contains(p.Id)
                                       select new { mid = t.Key, parameter = p } into k
                                       group k by k.parameter.Id;
                        foreach (var group in grouping)
                        {
                            var nodeToParameters = new Dictionary<INodeId, IParameter>();
                            foreach (var p in group)
                            {
                                nodeToParameters.Add(new Tea2NodeId(p.mid), p.parameter);
                            }
                            globalErrors.Add(new ParameterException(group.Key,
                                new ParameterValueConflictException(nodeToParameters)));
                        }
                    }
                    // We go here whether we had value conflicts or not
                    if (conflictAndPartialFailIds.Count > 0)
                    {
                        var conflictsAndPartialFails = conflictAndPartialFailIds.ToList().Distinct().ToList();
                        var grouping = from t in nodeParameters
                                       from p in t.Value.first
                                       where conflictsAndPartialFails.Contains(p.Id)
                                       select new { mid = t.Key, parameter = p } into k
                                       group k by k.parameter.Id;

                        // Create dictorionary for quicklookups
                        var dict = new Dictionary<Tea2ParameterId, Dictionary<INodeId, IParameter>>();
                        foreach (var group in grouping)
                        {
                            var nodeToParameters = new Dictionary<INodeId, IParameter>();
                            var key = group.Key;
                            foreach (var g in group)
                            {
                                nodeToParameters.Add(new Tea2NodeId(g.mid), g.parameter);
                            }
                            dict.Add(key, nodeToParameters);
                        }

                        // Example: a parameter delivered by node 1 and failing on node 2 gives a
                        // partial-failure exception with one ok node and one failed node.
                        foreach (var parameterId in conflictsAndPartialFails)
                        {
                            var nodeToParameters = new Dictionary<INodeId, IParameter>();
                            if (dict.TryGetValue(parameterId, out var foundNodeToParameters))
                                nodeToParameters = foundNodeToParameters;

                            var ex = new ParameterPartialFailException(parameterId);
                            foreach (var kv in nodeToParameters)
                            {
                                ex.OkNodes.Add(kv.Key, kv.Value);
                            }
                            ParameterException? pe = null;
                            foreach (var t in propertyExceptions.Where(t => t.ParameterId.Code == parameterId.Code)) //Get exception the param causing the partial fail
                            {
                                pe = t;
                                ex.FailedNodes.Add(t.NodeId, t);
                            }
                            // A parameter that failed on exactly one node and was delivered by
                            // none keeps its original exception instead of a wrapper.
                            if (ex.FailedNodes.Count == 1 && ex.OkNodes.Count == 0)
                            {
                                globalErrors.Add(pe!);
                            }
                            else
                            {
                                globalErrors.Add(new ParameterException(parameterId, ex));
                            }
                        }
                    }

                    // Conflicting and failed codes are already excluded at this point.
                    parameters = existingParameters.Select(p => p.Value).ToList();
                }
            }


            // The context receives partner parameters too; only the result built below drops them.
            if (context != null)
            {
                PopulateContext(parameters, globalErrors);
            }

            var parametersForResultParameters = new List<IParameter>();
            foreach (var p in parameters)
            {
                if (!relatedParameterCodes.Contains(p.Id.Code))
                {
                    parametersForResultParameters.Add(p);
                }

            }
            // Cached so later calls, including the final pop in PopItems, see the same object.
            result = new ParameterResults(parametersForResultParameters, globalErrors, nodeFingerprints) { ParameterContext = context };

            // Runs after caching because ApplyDisplayConditions reads result and adds its errors
            // to it.
            if (NeedToHandleCoupledParameter())
            {
                ApplyDisplayConditions(parameters);
            }

            return result;
        }
    }
}
