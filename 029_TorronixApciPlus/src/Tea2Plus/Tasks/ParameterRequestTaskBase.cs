/*
 * Builds Tea2Plus parameters from the results of subtasks for definitions, bindings,
 * presentations, diagnostic object groups, security data and memory or DID reads, which derived
 * types create and add to this sequential task set. While the tasks run, PopProgressItems turns
 * whatever has arrived into parameters step by step. It works on copies of each task's result and
 * removes entries once they are built, so no parameter is emitted twice. GetResult later assembles
 * the full cached ParameterResults, taking values, else bindings, else definitions as the base,
 * and then applies coupling and relation handling according to the ParameterContext scope.
 * GetProgress weights the subtasks that exist into one percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Extensions;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// Derived types fill the subtask fields and add the tasks; this class reads the tasks back.
/// PopProgressItems and InitiateReadingOfValues do their work while holding Lock.
/// </summary>
internal class ParameterRequestTaskBase : SequentialTaskSet
{
    /// <summary>
    /// Names under which InitMonitoring registers the four measurement fields with the TimeMonitor,
    /// in the same order.
    /// </summary>
    protected const string MeasurementName1 = "PopProgressItem total";
    protected const string MeasurementName2 = "PopProgressItem pop values";
    protected const string MeasurementName3 = "PopProgressItem try create";
    protected const string MeasurementName4 = "GetResult";

    /// <summary>
    /// Weights used by GetProgress. When presentation, binding, read and database tasks all exist
    /// the weights sum to 1 + 5 + 4 + 80 + 10 = 100. The diagnostic-object-group share is always
    /// counted.
    /// </summary>
    private const int DogFilterPercentage = 1;
    private const int PresentationTaskPercentage = 5;
    private const int BindingTaskPercentage = 4;
    private const int ReadValuesPercentage = 80;
    private const int DbSequentialPercentage = 10;

    protected readonly IDiagnosticServices appLayer;
    protected readonly ushort sa;

    protected ParameterAccessType preferredAccess;
    protected IParameterDataSource parameterDataSource;
    protected readonly ISecuritySource securitySource;
    protected readonly ITextDataSource textDataSource;
    protected readonly IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource;
    protected readonly IParameterCodesSource ParameterCodeSource;
    protected readonly IParameterProperties parameterProperties;
    /// <summary>
    /// Either abort flag makes the builder throw and makes GetResult rethrow a failed state. Only
    /// abortOnError turns errors collected per parameter into a throw at the end of
    /// AddRequestedValuesToResult.
    /// </summary>
    protected bool abortOnError;
    protected bool abortOnAdapterError;
    protected static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterRequestTaskBase)));

    protected IVehicle vehicle;
    /// <summary>
    /// True only when the Value flag is set and RelatedValues is not. It makes every bound
    /// parameter be read and identified, and sends database tasks into the parallel set.
    /// </summary>
    protected bool shallReadValues;
    /// <summary>
    /// Not assigned in this class, so it stays false unless a derived type sets it. It is passed to
    /// GetParameterWithOnlyDefinition.
    /// </summary>
    protected bool areTextsTranslated;

    protected ParameterContext parameterContext;
    protected FilterExpression<IParameterFilter> filter;
    protected Fingerprint fingerprint;

    protected ParameterBuilder parameterBuilder;

    /// <summary>
    /// With this flag set, values are read only for codes listed in parameterToRetrieveValuesFor
    /// instead of for every bound parameter.
    /// </summary>
    protected bool readRelatedValues;
    protected IList<string> parameterToRetrieveValuesFor = new List<string>();
    protected IList<string> requestedParameters = new List<string>();
    protected bool optimizeRanges;
    protected ICommandControl commandControl;

    /// <summary>
    /// The results of this task act as the coupled bindings. GetBindingsResult merges them into the
    /// first task's bindings, and the first task wins on duplicate codes.
    /// </summary>
    protected ParameterBindingTask secondBindingTask;
    protected ParameterBindingTask bindingTask;
    protected ParameterDefinitionTask definitionTask;
    protected ParallelTaskSet parallelTaskSet;
    protected ParameterPresentationTask presentationTask;
    protected ParameterDiagnosticObjectsGroupsTask diagnosticObjectGroupsTask;
    protected SecurityDataTask securityDataTask;
    protected ReadDataTask readDataTask;
    protected TranslationTask translationTask;
    /// <summary>
    /// Must be assigned before GetTextsFromTasks runs, because every AddToTranslationTexts overload
    /// appends to it directly.
    /// </summary>
    protected List<TextPropertyValue> textsForTranslation;
    protected ParameterRelationDataTask parameterRelationDataTask;
    protected TranslateGroupFilterTask translateGroupFilterTask;
    /// <summary>
    /// Every parameter popped so far, including those later withheld from the returned progress
    /// list.
    /// </summary>
    protected List<Tea2PlusParameter> resultParameters;
    protected SequentialTaskSet valuesTaskSet;
    protected SequentialTaskSet dbSequentialTasks;
    /// <summary>
    /// Codes that may lack a binding without AddRequestedValuesToResult throwing a
    /// ParameterBindingMissingException.
    /// </summary>
    protected IList<string> relatedParameters;

    /// <summary>
    /// A value of -1 marks a slot that is not yet allocated. InitMonitoring checks
    /// measurement1.Start to run only once.
    /// </summary>
    protected Measurement measurement1 = new(-1, -1, -1);
    protected Measurement measurement2 = new(-1, -1, -1);
    protected Measurement measurement3 = new(-1, -1, -1);
    protected Measurement measurement4 = new(-1, -1, -1);

    /// <summary>
    /// Lazily filled copies of the completed task results. PopProgressItems removes an entry once
    /// its parameter has been built, so later calls only see what is still pending.
    /// </summary>
    private IDictionary<string, IList<IParameterBinding>> unpoppedBindings;
    private IDictionary<string, IParameterMetadata> unpoppedDefinitions;
    private IDictionary<string, IParameterPresentation> unpoppedPresentations;
    private IDictionary<string, DiagnosticObjectGroupCollection> unpoppedDiagnosticObjectGroups;
    /// <summary>
    /// _accumulatedValues holds every read result merged per node. newValues holds only what
    /// arrived since the last PopConcernedCodes, which clears it.
    /// </summary>
    private IDictionary<Tea2PlusNode, ReadNodeDataResult> _accumulatedValues;
    private IDictionary<Tea2PlusNode, ReadNodeDataResult> newValues;
    /// <summary>
    /// The weight seen on the first GetProgress call. Zero means it has not been recorded yet.
    /// </summary>
    private int previousProgressWeight;
    /// <summary>
    /// Parameters held back from progress output because of display conditions or relations, until
    /// the final result decides whether they are released.
    /// </summary>
    private readonly List<Tea2PlusParameter> postponedResult = [];
    /// <summary>
    /// Cache for GetResult. Only a built result is stored here; a null return is not cached.
    /// </summary>
    private ParameterResults parameterResults;

    internal ParameterRequestTaskBase(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle,
                                      FilterExpression<IParameterFilter> filter, IParameterDataSource parameterDataSource,
                                      ISecuritySource securitySource, ITextDataSource textDataSource,
                                      IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource,
                                      IParameterCodesSource parameterCodeSource,
                                      IParameterProperties parameterProperties, ParameterAccessType preferredAccess,
                                      int priority,
                                      bool abortOnError, bool abortOnAdapterError, ParameterContext context,
                                      Fingerprint fingerprint, bool optimizeRanges,
                                      ICommandControl commandControl)
        : base(priority)
    {
        // The builder throws on errors when either abort flag is set, because
        // ThrowExceptionOnError ORs the two flags.
        parameterBuilder = new ParameterBuilder(ThrowExceptionOnError(abortOnAdapterError, abortOnError), vehicle,
                                                parameterDataSource);
        this.appLayer = appLayer;
        this.sa = sa;
        this.vehicle = vehicle;
        this.parameterDataSource = parameterDataSource;
        this.securitySource = securitySource;
        this.textDataSource = textDataSource;
        this.diagnosticObjectGroupDataSource = diagnosticObjectGroupDataSource;
        ParameterCodeSource = parameterCodeSource;
        this.parameterProperties = parameterProperties;
        this.preferredAccess = preferredAccess;
        this.abortOnError = abortOnError;
        this.abortOnAdapterError = abortOnAdapterError;
        parameterContext = context;
        this.fingerprint = fingerprint;
        this.optimizeRanges = optimizeRanges;
        this.commandControl = commandControl;

        // RelatedValues takes precedence. When it is set, shallReadValues stays false even if the
        // Value flag is also present.
        if (parameterProperties.HasFlag(ParameterProperty.RelatedValues))
        {
            readRelatedValues = true;
        }
        else
        {
            shallReadValues = (parameterProperties.Flags & ParameterProperty.Value) > 0;
        }

        this.filter = filter;
        this.fingerprint = fingerprint;
    }

    private bool ThrowExceptionOnError(bool abortOnAdapterError, bool abortOnError)
    {
        return abortOnAdapterError || abortOnError;
    }

    /// <summary>
    /// Flag-based check, for example TranslatedTexts alone gives true, while TranslatedTexts plus
    /// Binding gives false. IsPresentationOnly below checks which tasks were actually created.
    /// </summary>
    public bool PresentationOnly => (parameterProperties.Flags & ParameterProperty.TranslatedTexts) > 0 &&
                                    (parameterProperties.Flags & (ParameterProperty.Definition | ParameterProperty.Binding | ParameterProperty.Value | ParameterProperty.RelatedValues)) == 0;

    /// <summary>
    /// Only the setter is overridden. Assigning a non-null monitor allocates this task's
    /// measurement slots, and the guard in InitMonitoring keeps repeated assignments from
    /// allocating them again.
    /// </summary>
    public override TimeMonitor TimeMonitor
    {
        set
        {
            base.TimeMonitor = value;
            if (TimeMonitor != null)
            {
                InitMonitoring();
            }
        }
    }

    /// <summary>
    /// True when a presentation task is the only result-producing subtask. In that case
    /// presentations create parameters themselves instead of decorating existing ones.
    /// </summary>
    protected bool IsPresentationOnly
        => presentationTask != null && readDataTask == null && bindingTask == null && definitionTask == null && diagnosticObjectGroupsTask == null;

    /// <summary>
    /// Returns a new dictionary built with ToDictionary, so callers can remove entries without
    /// touching the definition task's own result. Returns null until the definition task has
    /// completed.
    /// </summary>
    protected IDictionary<string, IParameterMetadata> GetMetadataResult()
    {
        IDictionary<string, IParameterMetadata> metadataResult = null;

        if (definitionTask.IsNotNullAndComplete())
        {
            metadataResult = definitionTask.GetResult().ToDictionary(k => k.Key, v => v.Value);
        }

        return metadataResult;
    }

    /// <summary>
    /// Returns null when there is no first binding task, even if the second task has results.
    /// Otherwise the second task's entries are added only for codes the first task did not already
    /// return.
    /// </summary>
    protected IDictionary<string, IList<IParameterBinding>> GetBindingsResult()
    {
        IDictionary<string, IList<IParameterBinding>> bindings = null;

        if (bindingTask != null)
        {
            bindings = bindingTask.GetResult();
        }

        if (secondBindingTask != null)
        {
            foreach (var entry in secondBindingTask.GetResult())
            {
                if (bindings != null && !bindings.ContainsKey(entry.Key))
                {
                    bindings.Add(entry.Key, entry.Value);
                }
            }
        }

        return bindings;
    }

    private IDictionary<string, IList<IParameterBinding>> GetCoupledBindingsResult()
    {
        return secondBindingTask?.GetResult();
    }

    /// <summary>
    /// Prefers the dedicated presentation task. Without one, presentations are taken from completed
    /// definitions, and otherwise null is returned.
    /// </summary>
    private IDictionary<string, IParameterPresentation> GetPresentationsResult()
    {
        if (presentationTask != null)
        {
            return presentationTask.GetResult();
        }

        if (definitionTask.IsNotNullAndComplete())
        {
            return definitionTask.GetResult().ToDictionary(k => k.Key, v => (IParameterPresentation)v.Value.Presentation);
        }

        return null;
    }

    /// <summary>
    /// Same fallback rule as GetPresentationsResult: the dedicated task first, then completed
    /// definitions, then null.
    /// </summary>
    private IDictionary<string, DiagnosticObjectGroupCollection> GetDiagnosticObjectGroupsResult()
    {
        if (diagnosticObjectGroupsTask != null)
        {
            return diagnosticObjectGroupsTask.GetResult();
        }

        if (definitionTask.IsNotNullAndComplete())
        {
            return definitionTask.GetResult().ToDictionary(k => k.Key, v => v.Value.DiagnosticObjectGroups);
        }

        return null;
    }

    protected IDictionary<string, LevelSecurityData> GetSecurityResult()
    {
        IDictionary<string, LevelSecurityData> securityResult = null;

        if (securityDataTask != null)
        {
            securityResult = securityDataTask.GetResult();
        }

        return securityResult;
    }

    private IDictionary<Tea2PlusNode, ReadNodeDataResult> GetReadNodeDataValuesResult()
    {
        IDictionary<Tea2PlusNode, ReadNodeDataResult> valueResults = null;

        if (readDataTask != null)
        {
            valueResults = readDataTask.GetResult();
        }

        return valueResults;
    }

    /// <summary>
    /// The checks run in a fixed order: combined relations and coupling, then coupling, then
    /// relations. Scope Both takes only the first path, which needs both a relation task and
    /// coupled bindings. When those are missing, no path matches and the plain result is returned.
    /// </summary>
    private ParameterResults GetParameterResults(List<ParameterException> errors, List<Tea2PlusParameter> result,
                                                 IDictionary<string, IList<IParameterBinding>> coupledBindings)
    {
        if (IsResultsForParameterRelationsAndCoupling(coupledBindings))
        {
            return GetResultsForParameterRelationsAndCoupling(coupledBindings, errors, result);
        }

        if (IsResultsForParameterCoupling(coupledBindings))
        {
            return GetResultsForParameterCoupling(coupledBindings, errors, result);
        }

        if (IsResultsForParameterRelation())
        {
            return GetResultsForParameterRelations(errors, result);
        }

        return new ParameterResults(result, errors);
    }

    /// <summary>
    /// Relation handling alone applies only when the scope is exactly Validation. Both is handled
    /// by the combined path.
    /// </summary>
    private bool IsResultsForParameterRelation()
    {
        return parameterRelationDataTask != null && parameterContext != null &&
               parameterContext.Scope == ParameterContext.ParameterContextScope.Validation;
    }

    private bool IsResultsForParameterCoupling(IDictionary<string, IList<IParameterBinding>> coupledBindings)
    {
        return coupledBindings != null && parameterContext is { Scope: ParameterContext.ParameterContextScope.Display };
    }

    private bool IsResultsForParameterRelationsAndCoupling(IDictionary<string, IList<IParameterBinding>> coupledBindings)
    {
        return parameterRelationDataTask != null && parameterContext is { Scope: ParameterContext.ParameterContextScope.Both } &&
               coupledBindings != null;
    }

    /// <summary>
    /// Coupled parameters, whose codes are keys of coupledBindings, leave the returned list and
    /// become related parameters of the context. Uncoupled parameters become requested parameters,
    /// except those coupled to a parameter that failed.
    /// </summary>
    private ParameterResults GetResultsForParameterCoupling(IDictionary<string, IList<IParameterBinding>> coupledBindings,
                                                            List<ParameterException> errors, List<Tea2PlusParameter> result)
    {
        ParameterResults results;

        var resultParameterContext = parameterContext;
        // coupledToErrorParameters holds the codes coupled to any failed parameter.
        // errorParametersUniqueCoupling, derived from it, holds the coupled codes that are
        // excluded from the related set.
        var coupledToErrorParameters = result.FindCoupledTo(errors.Select(e => e.ParameterId.Code).ToList());
        var errorParametersUniqueCoupling = result.FindCoupledParameters(coupledToErrorParameters);
        // With no coupled codes at all, nothing is split. Every parameter is returned, and only
        // those coupled to a failed parameter are left out of the requested set.
        if (coupledBindings.Keys.Count > 0)
        {
            var uncoupledParameters = new List<Tea2PlusParameter>();
            var coupledParameters = new List<Tea2PlusParameter>();
            foreach (var parameter in result)
            {
                if (coupledBindings.Keys.Contains(parameter.Id.Code))
                {
                    coupledParameters.Add(parameter);
                }
                else
                {
                    uncoupledParameters.Add(parameter);
                }
            }

            resultParameterContext.AddRequestedParameters(uncoupledParameters.Where(p => !coupledToErrorParameters.Contains(p.Id.Code)).Cast<IParameter>());
            resultParameterContext.AddRelatedParameters(coupledParameters.Where(p => !errorParametersUniqueCoupling.Contains(p.Id.Code))
                                                                         .Cast<IParameter>());
            // Uncoupled parameters coupled to a failed one stay in the returned list but are
            // hidden from the GUI.
            foreach (var parameter in uncoupledParameters)
            {
                if (coupledToErrorParameters.Contains(parameter.Id.Code))
                {
                    parameter.GUIVisible = false;
                }
            }

            results = new ParameterResults(uncoupledParameters, errors);
        }
        else
        {
            var resultList = result.Where(p => !coupledToErrorParameters.Contains(p.Id.Code)).Cast<IParameter>();
            resultParameterContext.AddRequestedParameters(resultList);
            results = new ParameterResults(result, errors);
        }

        results.ParameterContext = resultParameterContext;

        // Display conditions are evaluated on the filled context. Parameters whose condition
        // failed are removed, and the condition errors are appended to the result errors.
        var displayErrors = results.ParameterContext.ApplyDisplayConditions();
        if (displayErrors.Count != 0)
        {
            var errorParametersDisplayConditions = displayErrors.Select(e => e.ParameterId.Code).ToList();
            results.ParameterContext.RemoveParametersWithDisplayConditionsErrors(result, errorParametersDisplayConditions);
            results.AddErrorRange(displayErrors);
        }

        return results;
    }

    /// <summary>
    /// Works like the coupling path, but the related codes come from the relation task. Parameters
    /// related to a failed parameter are left out of the requested set.
    /// </summary>
    private ParameterResults GetResultsForParameterRelations(List<ParameterException> errors, List<Tea2PlusParameter> result)
    {
        ParameterResults results;

        var resultParameterContext = parameterContext;
        var relationsResult = parameterRelationDataTask.GetResult();

        var errorParametersCodes = errors.Select(e => e.ParameterId.Code).ToList();
        var relatedToErrorParameters = relationsResult.Relations.FindRelatedTo(errorParametersCodes);
        if (relationsResult.RelatedParameterCodes.Count > 0)
        {
            var uncoupledParameters = new List<Tea2PlusParameter>();
            var coupledParameters = new List<Tea2PlusParameter>();
            foreach (var parameter in result)
            {
                if (relationsResult.RelatedParameterCodes.Contains(parameter.Id.Code))
                {
                    coupledParameters.Add(parameter);
                }
                else
                {
                    uncoupledParameters.Add(parameter);
                }
            }

            resultParameterContext.AddRequestedParameters(uncoupledParameters.Where(p => !relatedToErrorParameters.Contains(p.Id.Code))
                                                                             .Cast<IParameter>());
            // Unlike the coupling path, every related parameter is added here without filtering by
            // errors.
            resultParameterContext.AddRelatedParameters(coupledParameters.Cast<IParameter>());
            results = new ParameterResults(uncoupledParameters, errors);
        }
        else
        {
            var resultList = result.Where(p => !relatedToErrorParameters.Contains(p.Id.Code)).Cast<IParameter>();
            resultParameterContext.AddRequestedParameters(resultList);
            results = new ParameterResults(result, errors);

        }

        // Relations are added only after the requested and related sets are filled, because
        // RemoveRelationsNotInContext checks membership in those sets.
        if (relationsResult.Relations.Count > 0)
        {
            resultParameterContext.AddRelations(RemoveRelationsNotInContext(relationsResult.Relations, resultParameterContext));
        }

        results.ParameterContext = resultParameterContext;

        return results;
    }

    /// <summary>
    /// A relation survives only if both ends are present as requested or related parameters. For
    /// example, with A requested and B absent, a relation between A and B is dropped. Codes are
    /// compared case-sensitively.
    /// </summary>
    private static IEnumerable<Relation> RemoveRelationsNotInContext(IEnumerable<Relation> relations,
                                                                     ParameterContext context)
    {
        return new RelationCollection(relations.Where(relation => LessValueIsPresent(relation, context) && GreaterValueIsPresent(relation, context)).ToList());
    }

    private static bool GreaterValueIsPresent(Relation relation, ParameterContext context)
    {
        return context.RequestedParameters.Any(p => string.Equals(p.Id.Code, relation.Greater)) ||
               context.RelatedParameters.Any(p => string.Equals(p.Id.Code, relation.Greater));
    }

    private static bool LessValueIsPresent(Relation relation, ParameterContext context)
    {
        return context.RequestedParameters.Any(p => string.Equals(p.Id.Code, relation.Less)) ||
               context.RelatedParameters.Any(p => string.Equals(p.Id.Code, relation.Less));
    }

    /// <summary>
    /// Combines both filters. A parameter counts as coupled if its code is related by a relation or
    /// is a coupled-binding key. A requested parameter must be neither related nor coupled to a
    /// failed parameter.
    /// </summary>
    private ParameterResults GetResultsForParameterRelationsAndCoupling(IDictionary<string, IList<IParameterBinding>> coupledBindings,
                                                                        List<ParameterException> errors, List<Tea2PlusParameter> result)
    {
        ParameterResults results;

        var resultParameterContext = parameterContext;
        var relationsResult = parameterRelationDataTask.GetResult();
        var relatedToErrorParameters =
            relationsResult.Relations.FindRelatedTo(errors.Select(e => e.ParameterId.Code).ToList());
        var coupledToErrorParameters = result.FindCoupledTo(errors.Select(e => e.ParameterId.Code).ToList());
        var errorParametersUniqueCoupling = result.FindCoupledParameters(coupledToErrorParameters);
        if (relationsResult.RelatedParameterCodes.Count > 0 || coupledBindings.Keys.Count > 0)
        {
            var uncoupledParameters = new List<Tea2PlusParameter>();
            var coupledParameters = new List<Tea2PlusParameter>();
            foreach (var parameter in result)
            {
                if (relationsResult.RelatedParameterCodes.Contains(parameter.Id.Code) ||
                    coupledBindings.Keys.Contains(parameter.Id.Code))
                {
                    coupledParameters.Add(parameter);
                }
                else
                {
                    uncoupledParameters.Add(parameter);
                }
            }

            // The unique-coupling set is pruned against the relation result before it filters the
            // related parameters below.
            errorParametersUniqueCoupling.RemoveRelatedParameters(relationsResult);
            resultParameterContext.AddRequestedParameters(uncoupledParameters
                                                          .Where(p =>
                                                                     !relatedToErrorParameters.Contains(p.Id.Code) && !coupledToErrorParameters.Contains(p.Id.Code))
                                                          .Cast<IParameter>());
            resultParameterContext.AddRelatedParameters(coupledParameters.Where(p => !errorParametersUniqueCoupling.Contains(p.Id.Code))
                                                                         .Cast<IParameter>());
            foreach (var parameter in uncoupledParameters)
            {
                if (coupledToErrorParameters.Contains(parameter.Id.Code))
                {
                    parameter.GUIVisible = false;
                }
            }

            results = new ParameterResults(uncoupledParameters, errors);
        }
        else
        {
            var resultList = result.Where(p => !relatedToErrorParameters.Contains(p.Id.Code) && !coupledToErrorParameters.Contains(p.Id.Code)).Cast<IParameter>();
            resultParameterContext.AddRequestedParameters(resultList);

            results = new ParameterResults(result, errors);
        }

        if (relationsResult.Relations.Count > 0)
        {
            resultParameterContext.AddRelations(RemoveRelationsNotInContext(relationsResult.Relations, resultParameterContext));
        }

        results.ParameterContext = resultParameterContext;

        var displayErrors = results.ParameterContext.ApplyDisplayConditions();
        if (displayErrors.Count != 0)
        {
            var errorParametersDisplayConditions = displayErrors.Select(e => e.ParameterId.Code).ToList();
            // The relation data and related-to-error codes are passed along so that removing a
            // failed display condition also accounts for relations.
            results.ParameterContext.RemoveParametersWithDisplayConditionsErrors(result, errorParametersDisplayConditions, relationsResult, relatedToErrorParameters);
            results.AddErrorRange(displayErrors);
        }

        return results;
    }

    /// <summary>
    /// Assembles the final result from the completed subtasks and caches it on the first successful
    /// build.
    /// </summary>
    public ParameterResults GetResult()
    {
        if (parameterResults != null)
        {
            return parameterResults;
        }

        Clock(measurement4.Start);
        try
        {
            // When aborting on errors, a failed state rethrows the first recorded exception. Any
            // other unfinished state returns null without caching, so a later call can try again.
            if (abortOnError || abortOnAdapterError)
            {
                if (State == TaskState.Failed)
                {
                    var exception = GetFirstException();
                    AssertNotNull(exception);
                    throw exception;
                }

                if (State != TaskState.Completed)
                {
                    return null;
                }
            }

            // Regardless of the abort flags, results are withheld until the security task
            // completes. Its first exception is thrown if there is one, otherwise null is
            // returned.
            if (securityDataTask != null && securityDataTask.State != TaskState.Completed)
            {
                var exception = GetFirstException();
                if (exception != null)
                {
                    throw exception;
                }

                return null;
            }

            var result = new List<Tea2PlusParameter>();
            var errors = new List<ParameterException>();
            var metadata = GetMetadataResult();
            var dogs = GetDiagnosticObjectGroupsResult();
            var bindings = GetBindingsResult();
            var coupledBindings = GetCoupledBindingsResult();
            var presentations = GetPresentationsResult();
            var valueResults = GetReadNodeDataValuesResult();

            // Definitions without any binding are dropped when both are known. This is possible
            // because GetMetadataResult returned a copy.
            if (bindings != null && metadata != null)
            {
                foreach (var entry in metadata.ToList())
                {
                    if (!bindings.ContainsKey(entry.Key))
                    {
                        metadata.Remove(entry);
                    }
                }
            }

            // The builder works from these three sets when it creates each parameter, so they must
            // be assigned before any Add*ToResult call.
            parameterBuilder.MetaDatas = metadata;
            parameterBuilder.Bindings = bindings;
            parameterBuilder.ValueResults = valueResults;

            // The base list comes from the most complete source created: values, else bindings,
            // else definitions. Diagnostic object groups and presentations are layered on
            // afterwards.
            if (readDataTask != null)
            {
                AddRequestedValuesToResult(metadata, bindings, valueResults, errors, result);
            }
            else if (bindingTask != null)
            {
                AddBindingsRequestedToResult(metadata, bindings, result);
            }
            else if (definitionTask != null)
            {
                AddDefinitionsRequestedToResult(metadata, result);
            }

            if (diagnosticObjectGroupsTask != null && dogs != null)
            {
                AddDogRequestedToResult(result, dogs);
            }

            if (presentations != null)
            {
                AddPresentationsRequestToResult(result, presentations);
            }

            // The result is cached only here. Early returns and exceptions above leave the cache
            // empty.
            parameterResults = GetParameterResults(errors, result, coupledBindings);
            return parameterResults;
        }
        finally
        {
            // Runs on every exit, including returns of null and exceptions, so each call is timed.
            Clock(measurement4.End);
            Add(measurement4);
        }
    }

    /// <summary>
    /// With only a presentation task, presentations create the parameters. Otherwise they fill in
    /// parameters already in the list.
    /// </summary>
    private void AddPresentationsRequestToResult(List<Tea2PlusParameter> result,
                                                 IDictionary<string, IParameterPresentation> presentations)
    {
        if (IsPresentationOnly)
        {
            result.AddPresentationOnlyParameters(presentations);
            return;
        }

        result.FillParametersWithPresentations(presentations);
    }

    private static void AddDogRequestedToResult(List<Tea2PlusParameter> result,
                                                IDictionary<string, DiagnosticObjectGroupCollection> diagnosticObjectGroups)
    {
        result.AddDiagnosticObjectGroupsOnlyParameters(diagnosticObjectGroups);
    }

    /// <summary>
    /// A missing definition result means the definition task did not succeed, so its first recorded
    /// exception is thrown.
    /// </summary>
    private void AddDefinitionsRequestedToResult(IEnumerable<KeyValuePair<string, IParameterMetadata>> metadata,
                                                 List<Tea2PlusParameter> result)
    {
        if (metadata == null)
        {
            throw GetFirstException();
        }

        foreach (var definition in metadata)
        {
            result.Add(parameterBuilder.GetParameterWithOnlyDefinition(definition.Key, areTextsTranslated));
        }
    }

    /// <summary>
    /// Every definition must have a binding. A missing binding is logged and thrown as a
    /// ParameterBindingMissingException that lists the nodes' part numbers.
    /// </summary>
    private void AddBindingsRequestedToResult(IEnumerable<KeyValuePair<string, IParameterMetadata>> metadata,
                                              IDictionary<string, IList<IParameterBinding>> bindings,
                                              List<Tea2PlusParameter> result)
    {
        if (bindings == null || metadata == null)
        {
            throw GetFirstException();
        }

        foreach (var definition in metadata)
        {
            if (bindings.ContainsKey(definition.Key))
            {
                result.Add(parameterBuilder.GetParameter(definition.Key, false));
            }
            else
            {
                var exception = new ParameterBindingMissingException(vehicle.Nodes.Select(n => n.MswPartnumber),
                                                                     definition.Key);
                throw log.Error(exception);
            }
        }
    }

    /// <summary>
    /// Returns true when no node returned either memory-range or data-identifier results. An empty
    /// dictionary also returns true.
    /// </summary>
    private bool AllResultsAreEmpty(IDictionary<Tea2PlusNode, ReadNodeDataResult> valueResults)
    {
        foreach (var result in valueResults.Values)
        {
            if (result.DataIdentifierResult != null || result.MemoryRangeResult != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a parameter with values for each bound definition. Errors per parameter are collected
    /// unless an abort flag is set.
    /// </summary>
    private void AddRequestedValuesToResult(IEnumerable<KeyValuePair<string, IParameterMetadata>> metadata,
                                            IDictionary<string, IList<IParameterBinding>> bindings,
                                            IDictionary<Tea2PlusNode, ReadNodeDataResult> values,
                                            List<ParameterException> errors,
                                            List<Tea2PlusParameter> result)
    {
        // && binds tighter than ||. So the all-empty check throws only when values were required
        // (shallReadValues) and there is at least one binding. Any null input throws in every
        // case.
        if (metadata == null || bindings == null || values == null || shallReadValues && bindings.Count > 0 &&
            AllResultsAreEmpty(values))
        {
            throw GetFirstException();
        }

        foreach (var definition in metadata)
        {
            if (bindings.ContainsKey(definition.Key))
            {
                try
                {
                    // Values are interpreted for every parameter when shallReadValues is set. With
                    // related values, only codes in parameterToRetrieveValuesFor are interpreted.
                    // This matches the rule InitiateReadingOfValues used to queue the reads.
                    var identify = shallReadValues ||
                                   readRelatedValues && parameterToRetrieveValuesFor.Contains(definition.Key);
                    var parameter = parameterBuilder.GetParameter(definition.Key, identify);
                    // Errors the builder recorded for this parameter are copied into the shared
                    // list. The parameter itself is still added when it is not null.
                    var paramErrors = parameterBuilder.Errors;
                    if (paramErrors is { Count: > 0 })
                    {
                        errors.AddRange(paramErrors);
                    }

                    if (parameter != null)
                    {
                        result.Add(parameter);
                    }
                }
                catch (ParameterException exception)
                {
                    // With either abort flag the exception propagates unchanged. Otherwise it is
                    // recorded and the loop moves on to the next definition.
                    if (abortOnError || abortOnAdapterError)
                    {
                        throw;
                    }

                    errors.Add(exception);
                }
            }
            else if (!IsRelatedParameter(definition.Key))
            {
                var exception = new ParameterBindingMissingException(vehicle.Nodes.Select(n => n.MswPartnumber),
                                                                     definition.Key);
                throw log.Error(exception);
            }
        }

        // Only abortOnError applies here. With just abortOnAdapterError, collected errors stay in
        // the result.
        if (abortOnError && errors.Count > 0)
        {
            throw errors.First();
        }
    }

    protected FilterExpression<IParameterFilter> GetFilter()
    {
        return filter;
    }

    private bool IsRelatedParameter(string code)
    {
        return relatedParameters != null && relatedParameters.Any(p =>
                                                                      string.Equals(p, code, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Allocates eight time points and four durations after the monitor's existing ones. For
    /// example, with 10 points and 3 measurements already present, measurement1 gets points 10 and
    /// 11 and duration 3, measurement4 gets points 16 and 17 and duration 6, and Extend(8, 4)
    /// reserves them.
    /// </summary>
    private void InitMonitoring()
    {
        if (measurement1.Start >= 0)
        {
            return;
        }

        var offsetPoints = TimeMonitor.NoOfPoints;
        var offsetPoint = 0;

        var offsetMeasurement = TimeMonitor.NoOfMeasurements;
        var offsetMeasure = 0;

        measurement1.Start = offsetPoints + offsetPoint++;
        measurement1.End = offsetPoints + offsetPoint++;
        measurement1.Duration = offsetMeasurement + offsetMeasure++;

        measurement2.Start = offsetPoints + offsetPoint++;
        measurement2.End = offsetPoints + offsetPoint++;
        measurement2.Duration = offsetMeasurement + offsetMeasure++;

        measurement3.Start = offsetPoints + offsetPoint++;
        measurement3.End = offsetPoints + offsetPoint++;
        measurement3.Duration = offsetMeasurement + offsetMeasure++;
        measurement4.Start = offsetPoints + offsetPoint++;
        measurement4.End = offsetPoints + offsetPoint++;
        measurement4.Duration = offsetMeasurement + offsetMeasure++;

        TimeMonitor.Extend(offsetPoint, offsetMeasure);
        TimeMonitor.SetName(measurement1.Duration, MeasurementName1, measurement1.Start, measurement1.End);
        TimeMonitor.SetName(measurement2.Duration, MeasurementName2, measurement2.Start, measurement2.End);
        TimeMonitor.SetName(measurement3.Duration, MeasurementName3, measurement3.Start, measurement3.End);
        TimeMonitor.SetName(measurement4.Duration, MeasurementName4, measurement4.Start, measurement4.End);
    }

    /// <summary>
    /// Bindings are needed whenever values or related values are read, or when the Binding property
    /// is requested.
    /// </summary>
    protected bool ShallReadBindings()
    {
        return shallReadValues || readRelatedValues || (parameterProperties.Flags & ParameterProperty.Binding) > 0;
    }

    /// <summary>
    /// Coupled parameters are handled for the Display and Both scopes. A null context handles
    /// neither coupling nor relations.
    /// </summary>
    protected bool NeedToHandleCoupledParameter()
    {
        return parameterContext != null && (parameterContext.Scope == ParameterContext.ParameterContextScope.Display ||
                                            parameterContext.Scope == ParameterContext.ParameterContextScope.Both);
    }

    protected bool NeedToHandleParameterRelation()
    {
        return parameterContext != null && (parameterContext.Scope == ParameterContext.ParameterContextScope.Validation ||
                                            parameterContext.Scope == ParameterContext.ParameterContextScope.Both);
    }

    /// <summary>
    /// Precondition: the binding tasks have produced results and readDataTask exists, since the
    /// bindings are enumerated without a null check. Security data is attached first so the reads
    /// can use it.
    /// </summary>
    protected void InitiateReadingOfValues()
    {
        using (Lock.EnterScope())
        {
            var bindings = GetBindingsResult();
            readDataTask.SecurityData = GetSecurityResult();
            foreach (var kvp in bindings)
            {
                var identify = shallReadValues || readRelatedValues && parameterToRetrieveValuesFor.Contains(kvp.Key);
                if (identify)
                {
                    foreach (var binding in kvp.Value)
                    {
                        // Address bindings queue a memory range with its access level. Every other
                        // access type is treated as a DID read with its data size and read access
                        // level.
                        if (binding.CurrentReadAccessType == ParameterAccessType.AddressParameter)
                        {
                            var addressBinding = binding.GetAddressBinding();
                            var memoryRange = Tea2PlusMemoryRange.GetTea2PlusMemoryRange(addressBinding.MemoryRange);
                            readDataTask.AddRange(binding.Msw, memoryRange, addressBinding.AccessLevel);
                        }
                        else
                        {
                            var didBinding = binding.GetDIDBinding();
                            readDataTask.AddDataIdentifier(binding.Msw, didBinding.DataIdentifier,
                                                           (int)didBinding.DidDataSize, didBinding.ReadAccessLevel);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Value task sets go into the single shared parallel set, which is created and added to this
    /// sequence on first use.
    /// </summary>
    protected void AddSequentialValueTask(SequentialTaskSet task)
    {
        EnsureParallelTask();
        parallelTaskSet.Add(task);
    }

    protected void AddSequentialDbTaskInBackground(ITask task)
    {
        AddSequentialDbTask(new Background<ITask>(task));
    }

    /// <summary>
    /// When values are read, database tasks are queued in one sequential set inside the parallel
    /// set, beside the value tasks. Otherwise they run directly in this sequence.
    /// </summary>
    protected void AddSequentialDbTask(ITask task)
    {
        if (shallReadValues)
        {
            EnsureDbSequentialTask();
            dbSequentialTasks.Add(task);
        }
        else
        {
            Add(task);
        }
    }

    /// <summary>
    /// Creates the database sequence once and nests it in the parallel set. Later calls append to
    /// the same instance.
    /// </summary>
    private void EnsureDbSequentialTask()
    {
        if (dbSequentialTasks == null)
        {
            EnsureParallelTask();
            dbSequentialTasks = new SequentialTaskSet(Priority);
            parallelTaskSet.Add(dbSequentialTasks);
        }
    }

    /// <summary>
    /// The parallel set is added to this sequence at the position reached on the first call, so
    /// tasks added before that call run before it.
    /// </summary>
    private void EnsureParallelTask()
    {
        if (parallelTaskSet == null)
        {
            parallelTaskSet = new ParallelTaskSet(Priority);
            Add(parallelTaskSet);
        }
    }

    /// <summary>
    /// Collects every caption, description, definition text and group caption from the completed
    /// tasks into textsForTranslation. Each task's GetResult is read, so those tasks must already
    /// have results.
    /// </summary>
    protected void GetTextsFromTasks()
    {
        if (presentationTask != null)
        {
            var presentations = presentationTask.GetResult();
            AddToTranslationTexts(presentations);
        }

        if (diagnosticObjectGroupsTask != null)
        {
            var diagnosticObjectGroupCollection = diagnosticObjectGroupsTask.GetResult();
            AddToTranslationTexts(diagnosticObjectGroupCollection);
        }

        if (definitionTask != null)
        {
            var metaData = definitionTask.GetResult();
            AddToTranslationTexts(metaData);
        }
    }

    private void AddToTranslationTexts(IEnumerable<KeyValuePair<string, IParameterMetadata>> metadata)
    {
        foreach (var entry in metadata)
        {
            foreach (var text in entry.Value.Definition.Texts)
            {
                AddToTranslationTexts(text);
            }

            // Group captions are taken from the definitions only when there is no dedicated group
            // task. Otherwise the overload for the group task adds them, and they would be added
            // twice.
            if (diagnosticObjectGroupsTask == null && entry.Value.DiagnosticObjectGroups != null)
            {
                foreach (var diagnosticObjectGroup in entry.Value.DiagnosticObjectGroups)
                {
                    AddToTranslationTexts(diagnosticObjectGroup.caption);
                }
            }
        }
    }

    private void AddToTranslationTexts(IEnumerable<KeyValuePair<string, DiagnosticObjectGroupCollection>> diagnosticObjectGroupCollection)
    {
        foreach (var entry in diagnosticObjectGroupCollection)
        {
            foreach (var diagnosticObjectGroup in entry.Value)
            {
                AddToTranslationTexts(diagnosticObjectGroup.caption);
            }
        }
    }

    private void AddToTranslationTexts(IEnumerable<KeyValuePair<string, IParameterPresentation>> parameterPresentations)
    {
        foreach (var entry in parameterPresentations)
        {
            AddToTranslationTexts(entry.Value.Caption);
            AddToTranslationTexts(entry.Value.Description);
        }
    }

    private void AddToTranslationTexts(TextPropertyValue caption)
    {
        textsForTranslation.Add(caption);
    }

    /// <summary>
    /// Returns parameters that became buildable since the last call, or null when there are none.
    /// Each code is built once from the unpopped copies.
    /// </summary>
    public override object PopProgressItems()
    {
        Clock(measurement1.Start);
        try
        {
            // When the command control asks to skip progress reporting, nothing is popped, and the
            // finally block still records the timing.
            if (commandControl is { SkipReportingProgressItems: true })
            {
                return null;
            }

            using (Lock.EnterScope())
            {
                if (resultParameters == null)
                {
                    resultParameters = new List<Tea2PlusParameter>();
                }

                var concernedCodes = new List<string>();
                var result = new List<Tea2PlusParameter>();
                var metadata = GetUnpoppedDefinitions();
                var bindings = GetUnpoppedBindings();
                var presentations = GetUnpoppedPresentations();
                var diagnosticObjectGroups = GetUnpoppedDiagnosticObjectGroups();
                // Pulling values first moves new read results into _accumulatedValues and
                // newValues before the builder is given the sets.
                var valueResults = GetAccumulatedValuesFromReadDataTask();

                parameterBuilder.MetaDatas = metadata;
                parameterBuilder.Bindings = bindings;
                parameterBuilder.ValueResults = valueResults;

                // The same priority as in GetResult applies. Nothing is popped until the needed
                // inputs exist and any translation task has finished, so untranslated texts are
                // never emitted.
                if (readDataTask != null)
                {
                    if (metadata == null || bindings == null || valueResults == null ||
                        translationTask.IsNotNullAndNotComplete())
                    {
                        return null;
                    }

                    PopReadDataTaskProgressItems(metadata, bindings, result, concernedCodes);
                }
                else if (bindingTask != null)
                {
                    if (bindings == null || metadata == null || translationTask.IsNotNullAndNotComplete())
                    {
                        return null;
                    }

                    PopBindingTaskProgressItems(metadata, bindings, result, concernedCodes);
                }
                else if (definitionTask != null)
                {
                    if (metadata == null || translationTask.IsNotNullAndNotComplete())
                    {
                        return null;
                    }

                    PopDefinitionTaskProgressItems(metadata, result, concernedCodes);
                }

                // Groups are emitted once and the copy is then cleared, so later calls add none.
                if (diagnosticObjectGroupsTask != null && diagnosticObjectGroups != null)
                {
                    result.AddDiagnosticObjectGroupsOnlyParameters(diagnosticObjectGroups);
                    diagnosticObjectGroups.Clear();
                }

                // Presentation-only parameters are emitted once and cleared. Otherwise
                // presentations stay so they can fill parameters popped in later calls.
                if (presentations != null)
                {
                    if (IsPresentationOnly)
                    {
                        result.AddPresentationOnlyParameters(presentations);
                        presentations.Clear();
                    }
                    else
                    {
                        result.FillParametersWithPresentations(presentations);
                    }
                }

                // Everything built is recorded before the filters below decide what is returned
                // now.
                resultParameters.AddRange(result);

                var codesToSkip = new List<string>();
                // Related parameters are not returned during progress, and codes on either side of
                // a relation are noted for postponing under Validation or Both scopes.
                if (parameterRelationDataTask != null)
                {
                    var relationResult = parameterRelationDataTask.GetResult();
                    codesToSkip.AddRange(relationResult.Relations.Select(r => r.Greater));
                    codesToSkip.AddRange(relationResult.Relations.Select(r => r.Less));
                    result = result.Where(parameter => !relationResult.RelatedParameterCodes.Contains(parameter.Id.Code)).ToList();
                }

                // Once coupled bindings are known, coupled parameters are dropped from progress
                // output; they appear only through the context built in GetResult.
                if (secondBindingTask.IsNotNullAndComplete())
                {
                    result = result.Where(parameter => !secondBindingTask.GetResult().Keys.Contains(parameter.Id.Code)).ToList();
                }

                // Under Display or Both, parameters with a display condition are postponed. Under
                // Validation or Both, parameters named in a relation are postponed.
                if (parameterContext != null)
                {
                    if (parameterContext.Scope == ParameterContext.ParameterContextScope.Both ||
                        parameterContext.Scope == ParameterContext.ParameterContextScope.Display)
                    {
                        foreach (var parameter in result.ToList())
                        {
                            if (!string.IsNullOrEmpty(parameter.DisplayCondition))
                            {
                                postponedResult.Add(parameter);
                                result.Remove(parameter);
                            }
                        }
                    }

                    if (parameterContext.Scope == ParameterContext.ParameterContextScope.Both ||
                        parameterContext.Scope == ParameterContext.ParameterContextScope.Validation)
                    {
                        foreach (var parameter in result.ToList())
                        {
                            if (codesToSkip.Contains(parameter.Id.Code))
                            {
                                postponedResult.Add(parameter);
                                result.Remove(parameter);
                            }
                        }
                    }
                }

                // Postponed parameters are released only after the task is done, and only those
                // that GetResult kept in its final list.
                if (IsDone() && postponedResult.Count != 0)
                {
                    ParameterResults results = null;
                    try
                    {
                        results = GetResult();
                    }
                    catch
                    {
                    }

                    // If GetResult threw or returned null, no postponed parameter is released, and
                    // the list is still cleared below.
                    if (results != null)
                    {
                        foreach (var parameter in results)
                        {
                            var param = postponedResult.FirstOrDefault(p => p.Id.Equals(parameter.Id));
                            if (param != null)
                            {
                                result.Add(param);
                            }
                        }
                    }

                    postponedResult.Clear();
                }

                // Returning null rather than an empty list signals that nothing new is available.
                return result.Count > 0 ? result : null;
            }
        }
        finally
        {
            Clock(measurement1.End);
            Add(measurement1);
        }
    }

    /// <summary>
    /// Each existing task adds its weight to the denominator. A finished task adds weight × 100 to
    /// the numerator, and the read task adds its own percentage × 80. The leading 100 equals
    /// DogFilterPercentage × 100, so that share counts as done from the start.
    /// </summary>
    public override Progress GetProgress()
    {
        if (State == TaskState.Completed)
        {
            return new Progress(100);
        }

        var presentations = presentationTask == null ? 0 : PresentationTaskPercentage;
        var presentationIsDone = presentationTask?.IsDone() ?? false;
        var presentationProgress = presentations > 0 && presentationIsDone ? presentations * 100 : 0;

        var definitions = bindingTask == null ? 0 : BindingTaskPercentage;
        var bindingIsDone = bindingTask?.IsDone() ?? false;
        var bindingsProgress = definitions > 0 && bindingIsDone ? definitions * 100 : 0;

        var values = readDataTask == null ? 0 : ReadValuesPercentage;
        var readDataTaskProgress = readDataTask?.GetProgress().Percentage ?? 0;
        var readValuesProgress = values != 0 ? readDataTaskProgress * values : 0;

        var dbSequentialPercentage = dbSequentialTasks == null ? 0 : DbSequentialPercentage;
        var dbSequentialTasksDone = dbSequentialTasks?.IsDone() ?? false;
        var dbSequentialProgress = dbSequentialPercentage > 0 && dbSequentialTasksDone
                                       ? dbSequentialPercentage * 100
                                       : 0;

        // Tasks created after the first call would change this weight. The assertion below checks
        // that it stays the same between calls.
        var tasksProgressWeight = presentations + definitions + values + dbSequentialPercentage + DogFilterPercentage;
        if (previousProgressWeight == 0)
        {
            previousProgressWeight = tasksProgressWeight;
        }
        else
        {
            Check.Assert(log, tasksProgressWeight == previousProgressWeight, "Different values");
        }

        // Example with only a read task at 50%: weight 80 + 1 = 81, numerator 100 + 50 × 80 =
        // 4100, about 50%. With all tasks finished and weight 100: (100 + 500 + 400 + 8000 + 1000)
        // / 100 = 100.
        return new Progress((100 + presentationProgress + bindingsProgress + readValuesProgress +
                             dbSequentialProgress) / tasksProgressWeight);
    }

    /// <summary>
    /// The copy is made once, after the definition task completes, and popping then shrinks it.
    /// Before completion, null is returned.
    /// </summary>
    private IDictionary<string, IParameterMetadata> GetUnpoppedDefinitions()
    {
        if ((unpoppedDefinitions == null) && (definitionTask.IsNotNullAndComplete()))
        {
            var metaData = GetMetadataResult();
            unpoppedDefinitions = new Dictionary<string, IParameterMetadata>();
            foreach (var metadata in metaData)
            {
                unpoppedDefinitions.Add(metadata.Key, metadata.Value);
            }
        }

        return unpoppedDefinitions;
    }

    /// <summary>
    /// Waits until both binding tasks have completed, so coupled bindings are included. The copy is
    /// shallow, and the binding lists are shared with the task results.
    /// </summary>
    private IDictionary<string, IList<IParameterBinding>> GetUnpoppedBindings()
    {
        if ((unpoppedBindings == null) && (bindingTask.IsNotNullAndComplete()) && (secondBindingTask == null || secondBindingTask.IsNotNullAndComplete()))
        {
            var bindings = GetBindingsResult();
            unpoppedBindings = new Dictionary<string, IList<IParameterBinding>>();
            foreach (var binding in bindings)
            {
                unpoppedBindings.Add(binding);
            }
        }

        return unpoppedBindings;
    }

    /// <summary>
    /// Taken once from the presentation task, or from the definitions when there is no presentation
    /// task. Both sources give a new dictionary that popping may clear.
    /// </summary>
    private IDictionary<string, IParameterPresentation> GetUnpoppedPresentations()
    {
        if (unpoppedPresentations != null)
        {
            return unpoppedPresentations;
        }

        if (presentationTask is { State: TaskState.Completed })
        {
            var presentations = presentationTask.GetResult();
            unpoppedPresentations = new Dictionary<string, IParameterPresentation>();
            foreach (var presentation in presentations)
            {
                unpoppedPresentations.Add(presentation);
            }
        }
        else if (presentationTask == null && definitionTask is { State: TaskState.Completed })
        {
            unpoppedPresentations = GetMetadataResult().ToDictionary(k => k.Key, v => (IParameterPresentation)v.Value.Presentation);
        }

        return unpoppedPresentations;
    }

    /// <summary>
    /// Same rule as presentations: the dedicated group task first, else the groups carried by
    /// completed definitions.
    /// </summary>
    private IDictionary<string, DiagnosticObjectGroupCollection> GetUnpoppedDiagnosticObjectGroups()
    {
        if (unpoppedDiagnosticObjectGroups != null)
        {
            return unpoppedDiagnosticObjectGroups;
        }

        if (diagnosticObjectGroupsTask is { State: TaskState.Completed })
        {
            var diagnosticObjectGroupCollection = diagnosticObjectGroupsTask.GetResult();
            unpoppedDiagnosticObjectGroups = new Dictionary<string, DiagnosticObjectGroupCollection>();
            foreach (var diagnosticObjectGroup in diagnosticObjectGroupCollection)
            {
                unpoppedDiagnosticObjectGroups.Add(diagnosticObjectGroup);
            }
        }
        else if (diagnosticObjectGroupsTask == null && definitionTask is { State: TaskState.Completed })
        {
            unpoppedDiagnosticObjectGroups = definitionTask.GetResult().ToDictionary(k => k.Key, v => v.Value.DiagnosticObjectGroups);
        }

        return unpoppedDiagnosticObjectGroups;
    }

    /// <summary>
    /// Returns null when there is no read task. Otherwise it returns every value merged so far,
    /// which may be an empty dictionary before the first data arrives.
    /// </summary>
    private IDictionary<Tea2PlusNode, ReadNodeDataResult> GetAccumulatedValuesFromReadDataTask()
    {
        Clock(measurement2.Start);
        try
        {
            if (readDataTask != null)
            {
                if (_accumulatedValues == null)
                {
                    _accumulatedValues = new Dictionary<Tea2PlusNode, ReadNodeDataResult>();
                    newValues = new Dictionary<Tea2PlusNode, ReadNodeDataResult>();
                }

                // Each call consumes the read task's pending items and merges them into both maps,
                // so values are never lost between pops.
                if (readDataTask.PopProgressItems() is IDictionary<Tea2PlusNode, ReadNodeDataResult> values)
                {
                    foreach (var kvp in values)
                    {
                        AddValueToList(kvp.Key, kvp.Value, _accumulatedValues);
                        AddValueToList(kvp.Key, kvp.Value, newValues);
                    }
                }
            }

            return _accumulatedValues;
        }
        finally
        {
            Clock(measurement2.End);
            Add(measurement2);
        }
    }

    /// <summary>
    /// Merges a node's new result into the stored one. For each memory range or DID key, TryAdd
    /// keeps the first bytes stored and ignores later duplicates. An unknown node is stored as it
    /// is.
    /// </summary>
    private static void AddValueToList(Tea2PlusNode node, ReadNodeDataResult value,
                                       IDictionary<Tea2PlusNode, ReadNodeDataResult>
                                           dictionary)
    {
        if (dictionary.TryGetValue(node, out var result))
        {
            var mReadMemoryRangesTaskResult = value.MemoryRangeResult;
            if (mReadMemoryRangesTaskResult?.Results != null)
            {
                foreach (var memoryRangeResult in mReadMemoryRangesTaskResult.Results)
                {
                    (result.MemoryRangeResult ??=
                     new ReadMemoryRangesTaskResult { Results = new Dictionary<Tea2PlusMemoryRange, byte[]>() }).Results.TryAdd(
                        memoryRangeResult.Key, memoryRangeResult.Value);
                }
            }

            var mReadDataIdentifiersTaskResult = value.DataIdentifierResult;
            if (mReadDataIdentifiersTaskResult?.Results != null)
            {
                foreach (var dataIdentifierResult in mReadDataIdentifiersTaskResult.Results)
                {
                    (result.DataIdentifierResult ??=
                     new ReadDataIdentifiersTaskResult { Results = new Dictionary<ushort, byte[]>() }).Results.TryAdd(
                        dataIdentifierResult.Key, dataIdentifierResult.Value);
                }
            }
        }
        else
        {
            dictionary.Add(node, value);
        }
    }

    /// <summary>
    /// Maps the newly arrived ranges and DIDs to the codes whose bindings cover them, then clears
    /// newValues. Precondition: newValues and unpoppedBindings exist, which PopProgressItems
    /// ensures before calling.
    /// </summary>
    private IEnumerable<string> PopConcernedCodes()
    {
        var codes = new List<string>();

        foreach (var entry in newValues)
        {
            var memoryRangeResult = entry.Value.MemoryRangeResult;
            if (memoryRangeResult?.Results != null)
            {
                foreach (var memoryRange in memoryRangeResult.Results.Keys)
                {
                    AddConcernedCodes(codes, memoryRange);
                }
            }

            var dataIdentifierResult = entry.Value.DataIdentifierResult;
            if (dataIdentifierResult?.Results != null)
            {
                foreach (var did in dataIdentifierResult.Results.Keys)
                {
                    AddConcernedNodes(codes, did);
                }
            }
        }

        newValues.Clear();
        return codes;
    }

    /// <summary>
    /// Every remaining definition is built and popped in one pass.
    /// </summary>
    private void PopDefinitionTaskProgressItems(IDictionary<string, IParameterMetadata> metadata,
                                                IList<Tea2PlusParameter> result, List<string> popped)
    {
        foreach (var entry in metadata)
        {
            result.Add(parameterBuilder.GetParameterWithOnlyDefinition(entry.Key, areTextsTranslated));
            popped.Add(entry.Key);
        }

        // Keys are removed after the loop, because a Dictionary cannot be modified while it is
        // being enumerated.
        foreach (var key in popped)
        {
            metadata.Remove(key);
        }
    }

    /// <summary>
    /// Only definitions with a binding are tried. When TryCreateParameter returns null, the code
    /// stays in both copies and is tried again on a later call.
    /// </summary>
    private void PopBindingTaskProgressItems(IDictionary<string, IParameterMetadata> metadata,
                                             IDictionary<string, IList<IParameterBinding>> bindings,
                                             IList<Tea2PlusParameter> result, List<string> popped)
    {
        foreach (var entry in metadata)
        {
            if (bindings.ContainsKey(entry.Key))
            {
                var parameter = parameterBuilder.TryCreateParameter(entry.Key, false);
                if (parameter != null)
                {
                    result.Add(parameter);
                    popped.Add(entry.Key);
                }
            }
        }

        foreach (var key in popped)
        {
            metadata.Remove(key);
            bindings.Remove(key);
        }
    }

    /// <summary>
    /// Only codes touched by newly arrived values are tried, which avoids rebuilding every pending
    /// parameter on each pop.
    /// </summary>
    private void PopReadDataTaskProgressItems(IDictionary<string, IParameterMetadata> metadata,
                                              IDictionary<string, IList<IParameterBinding>> bindings,
                                              IList<Tea2PlusParameter> result, List<string> popped)
    {
        foreach (var code in PopConcernedCodes())
        {
            // A ParameterException leaves the code unpopped, so it can be built once more data
            // arrives.
            try
            {
                var parameter = parameterBuilder.TryCreateParameter(code, true);
                if (parameter != null)
                {
                    result.Add(parameter);
                    popped.Add(code);
                }
            }
            catch (ParameterException)
            {
            }
        }

        foreach (var code in popped)
        {
            // Parameters spread over several nodes stay pending so they are rebuilt when data from
            // the other nodes arrives.
            if (result.Single(e => e.Id.Code == code).IsOnMultipleNodes)
            {
                continue;
            }

            metadata.Remove(code);
            bindings.Remove(code);
        }
    }

    /// <summary>
    /// Checks the range against every still-pending code's bindings.
    /// </summary>
    private void AddConcernedCodes(IList<string> codes, Tea2PlusMemoryRange range)
    {
        foreach (var entry in unpoppedBindings)
        {
            AddConcernedCodes(codes, range, entry.Key, entry.Value);
        }
    }

    private static void AddConcernedCodes(IList<string> codes, Tea2PlusMemoryRange range, string code,
                                          IEnumerable<IParameterBinding> bindings)
    {
        foreach (var binding in bindings)
        {
            // A code counts as concerned when one of its address bindings overlaps the arrived
            // range. For example, a binding covering part of a range that was just read qualifies
            // even if it is not fully covered. Each code is added once.
            if (binding.CurrentReadAccessType == ParameterAccessType.AddressParameter &&
                Tea2PlusMemoryRange.GetTea2PlusMemoryRange(binding.GetAddressBinding().MemoryRange).Intersection(
                    range) != null &&
                !codes.Contains(code))
            {
                codes.Add(code);
            }
        }
    }

    private void AddConcernedNodes(List<string> codes, ushort did)
    {
        foreach (var entry in unpoppedBindings)
        {
            AddConcernedCodes(codes, did, entry.Key, entry.Value);
        }
    }

    /// <summary>
    /// Only DID bindings are checked. A code counts as concerned when one of them matches the
    /// arrived identifier exactly, and it is added once.
    /// </summary>
    private static void AddConcernedCodes(List<string> codes, ushort did, string code,
                                          IEnumerable<IParameterBinding> bindings)
    {
        foreach (var binding in bindings.Where(x => x.CurrentReadAccessType == ParameterAccessType.DIDParameter))
        {
            if (binding.GetDIDBinding().DataIdentifier == did && !codes.Contains(code))
            {
                codes.Add(code);
            }
        }
    }
}
