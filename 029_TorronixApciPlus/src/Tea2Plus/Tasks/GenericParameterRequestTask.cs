/*
 * Builds a parameter request as an ordered sequence of subtasks chosen from the property flags and
 * the filter. Some subtasks run inline, some run in a background database sequence, and some run
 * in the value sequence. Cliff steps run callbacks between subtasks that rewrite the shared filter
 * and the parameter code lists, and later tasks read these through GetFilter. Init fixes the
 * order: group filter translation first, then parameter relations, bindings, definitions, values,
 * groups and text translation. Coupled parameters found in the bindings trigger a second binding
 * task inserted into the sequence. Codes that second task binds are OR-ed into the filter.
 */
using System;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.Extensions;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class GenericParameterRequestTask : ParameterRequestTaskBase, IParameterRequestTask
{
    private static readonly BothLogs GenericParameterRequestTaskLog = new BothLogs(new DoubleLog(typeof(GenericParameterRequestTask)));

    /// <summary>
    /// Kept so that FindCoupledParameter can find where the first binding task sits in Tasks and
    /// insert follow-up work after it.
    /// </summary>
    private Background<ParameterBindingTask> bindingBackground;

    internal GenericParameterRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, FilterExpression<IParameterFilter> filter, IParameterDataSource parameterDataSource, ISecuritySource securitySource,
        ITextDataSource textDataSource, IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource, IParameterProperties parameterProperties,
        ParameterAccessType preferredAccess, int priority, bool abortOnError, bool abortOnAdapterError, ParameterContext context, Fingerprint? fingerprint, bool optimizeRanges, ICommandControl commandControl)
        : this(appLayer, sa, node.ToVehicle(), filter, parameterDataSource, securitySource, textDataSource, diagnosticObjectGroupDataSource, parameterProperties, preferredAccess, priority,
            abortOnError, abortOnAdapterError, context, fingerprint, optimizeRanges, commandControl)
    {
    }

    internal GenericParameterRequestTask(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle, FilterExpression<IParameterFilter> filter, IParameterDataSource parameterDataSource, ISecuritySource securitySource,
        ITextDataSource textDataSource, IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource, IParameterProperties parameterProperties,
        ParameterAccessType preferredAccess, int priority, bool abortOnError, bool abortOnAdapterError, ParameterContext context, Fingerprint? fingerprint, bool optimizeRanges, ICommandControl commandControl)
        : base(appLayer, sa, vehicle, filter, parameterDataSource, securitySource, textDataSource, diagnosticObjectGroupDataSource, null, parameterProperties, preferredAccess, priority, abortOnError,
            abortOnAdapterError, context, fingerprint, optimizeRanges, commandControl)
    {
        // All fields are assigned before Init because the subtasks it creates read vehicle,
        // preferredAccess, parameterDataSource, abortOnError, optimizeRanges and commandControl.
        log = GenericParameterRequestTaskLog;
        this.vehicle = vehicle;
        this.preferredAccess = preferredAccess;
        this.parameterDataSource = parameterDataSource;
        this.abortOnError = abortOnError;
        parameterContext = context;
        this.optimizeRanges = optimizeRanges;
        this.commandControl = commandControl;
        Init();
    }

    private void Init()
    {
        // Added first so that a diagnostic object group filter is replaced by its translation
        // before any later task reads the filter through GetFilter.
        HandleDogFilter();
        HandlePresentation();
        // Relation data is only needed when values are read, either directly or as related values.
        if (shallReadValues || readRelatedValues)
        {
            HandleParameterRelation();
        }
        HandleBindings();
        HandleDefinitions();
        if (shallReadValues || readRelatedValues)
        {
            HandleValues();
        }
        HandleGroups();
        HandleTextTranslation();
    }

    private void HandleValues()
    {
        // The value sequence runs the optional security data task, then the
        // InitiateReadingOfValues cliff, then the ReadDataTask, in that order.
        valuesTaskSet = new SequentialTaskSet(Priority);
        AddSequentialValueTask(valuesTaskSet);
        if (securitySource != null)
        {
            securityDataTask = new SecurityDataTask(securitySource, vehicle, Priority);
            valuesTaskSet.Add(securityDataTask);
        }
        valuesTaskSet.Add(new Cliff(this, InitiateReadingOfValues));
        readDataTask = new ReadDataTask(appLayer, sa, vehicle, Priority, abortOnError, abortOnAdapterError, fingerprint, optimizeRanges, commandControl);
        valuesTaskSet.Add(readDataTask);
    }

    private void HandleTextTranslation()
    {
        if (((int)parameterProperties.Flags & (int)ParameterProperty.TranslatedTexts) > 0)
        {
            areTextsTranslated = true;
            textsForTranslation = new List<TextPropertyValue>();
            // The same textsForTranslation list is passed to TranslationTask, so what this cliff
            // gathers is what the translation task works on.
            var textsCliff = new Cliff(this, GetTextsFromTasks);
            AddSequentialDbTask(textsCliff);
            translationTask = new TranslationTask(textDataSource, textsForTranslation, Priority);
            AddSequentialDbTaskInBackground(translationTask);
        }
    }

    private void HandlePresentation()
    {
        // Presentation is used only for a texts-only request; for example, TranslatedTexts alone
        // selects it, while TranslatedTexts with Value selects the definition path instead.
        if (((int)parameterProperties.Flags & (int)ParameterProperty.TranslatedTexts) > 0 && (parameterProperties.Flags & (ParameterProperty.Definition | ParameterProperty.Binding | ParameterProperty.Value | ParameterProperty.RelatedValues)) == 0)
        {
            this.areTextsTranslated = true;
            this.presentationTask = new ParameterPresentationTask(parameterDataSource, GetFilter, vehicle, Priority);
            this.Add(this.presentationTask);
        }
    }
    
    private void HandleGroups()
    {
        // Groups get their own task only when none of Definition, Binding, Value or RelatedValues
        // is requested; otherwise the definition task receives the groups flag.
        if (((int)parameterProperties.Flags & (int)ParameterProperty.Groups) > 0 && (parameterProperties.Flags & (ParameterProperty.Definition | ParameterProperty.Binding | ParameterProperty.Value | ParameterProperty.RelatedValues)) == 0)
        {
            diagnosticObjectGroupsTask = new ParameterDiagnosticObjectsGroupsTask(parameterDataSource, GetFilter, Priority, 
                ((int)parameterProperties.Flags & (int)ParameterProperty.TranslatedTexts) > 0, vehicle);
            AddSequentialDbTaskInBackground(diagnosticObjectGroupsTask);
        }
    }

    private void HandleDefinitions()
    {
        // Any one of these four flags triggers the definition task, which also carries the Groups
        // and TranslatedTexts flags as booleans.
        if ((parameterProperties.Flags & ParameterProperty.Definition) > 0
            || (parameterProperties.Flags & ParameterProperty.Binding) > 0
            || (parameterProperties.Flags & ParameterProperty.Value) > 0
            || (parameterProperties.Flags & ParameterProperty.RelatedValues) > 0)
        {
            definitionTask = new ParameterDefinitionTask(parameterDataSource, GetFilter, Priority, 
                ((int)parameterProperties.Flags & (int)ParameterProperty.Groups) > 0, 
                ((int)parameterProperties.Flags & (int)ParameterProperty.TranslatedTexts) > 0, vehicle);
            AddSequentialDbTaskInBackground(definitionTask);
        }
    }

    private void HandleBindings()
    {
        if (ShallReadBindings())
        {
            bindingTask = new ParameterBindingTask(parameterDataSource, vehicle, GetFilter, Priority, preferredAccess);
            bindingBackground = new Background<ParameterBindingTask>(bindingTask);
            Add(bindingBackground);
            // The cliff waits for the first binding task and passes it to FindCoupledParameter.
            if (NeedToHandleCoupledParameter())
            {
                Add(new Cliff<ParameterBindingTask>(bindingTask, FindCoupledParameter));
            }
        }
    }

    private void FindCoupledParameter(ParameterBindingTask task)
    {
        var bindingsresult = task.GetResult();

        var coupledParameters = new List<string>();

        foreach (var key in bindingsresult.Keys)
        {
            // An empty requestedParameters list means every bound parameter is checked for coupled
            // codes.
            if ((requestedParameters.Count == 0 || requestedParameters.Contains(key)))
            {
                coupledParameters.AddRange(bindingsresult[key].FindCoupledParameterCodes());
            }
        }
        // With related values requested, each coupled code is added once to the value list,
        // skipping duplicates.
        if(readRelatedValues)
        {
            foreach (var coupled in coupledParameters)
            {
                if (!parameterToRetrieveValuesFor.Contains(coupled))
                {
                    parameterToRetrieveValuesFor.Add(coupled);
                }
            }
        }
        // Only coupled codes that are not bound yet are requested again; for example, bindings {A,
        // B} and coupled {B, C} give a filter of {C}.
        var listFilter = new ParameterCodeFilter(coupledParameters.Where(c => !bindingsresult.Keys.Contains(c)).ToList());
        var singleFilter = new SingleExpression<IParameterFilter>(listFilter);

        secondBindingTask = new ParameterBindingTask(parameterDataSource, vehicle, () => singleFilter, Priority, preferredAccess);
        // The second binding task and its cliff are inserted directly after the background binding
        // entry, ahead of the entries that followed it.
        var currentPosition = Tasks.IndexOf(bindingBackground);
        Insert(currentPosition + 1, secondBindingTask);
        Insert(currentPosition + 2, new Cliff<ParameterBindingTask>(secondBindingTask, AddCoupledParametersToFilter));
    }

    private void AddCoupledParametersToFilter(ParameterBindingTask task)
    {
        var bindingsresult = task.GetResult();

        if (bindingsresult != null)
        {
            // With no filter, the coupled codes are not merged; otherwise the filter becomes the
            // old expression OR the newly bound codes.
            if (filter is not null)
            {
                var singleFilter = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(bindingsresult.Keys));
                filter = new BinaryExpression<IParameterFilter>(FilterExpression<IParameterFilter>.Operation.Or, filter, singleFilter);
            }
        }
    }
    
    private void HandleDogFilter()
    {
        // Translation runs only when the filter contains a DiagnosticObjectGroupFilter.
        if (filter.Contains(typeof(DiagnosticObjectGroupFilter)))
        {
            translateGroupFilterTask = new TranslateGroupFilterTask(diagnosticObjectGroupDataSource, filter, Priority);
            Add(translateGroupFilterTask);
            Add(new Cliff<TranslateGroupFilterTask>(translateGroupFilterTask, HandleTranslatedFilter));
        }
    }
    
    private void HandleTranslatedFilter(TranslateGroupFilterTask task)
    {
        // The translated result replaces the whole filter expression.
        filter = task.GetResult();
    }
    
    private void HandleParameterRelation()
    {
        if (NeedToHandleParameterRelation())
        {
            parameterRelationDataTask = new ParameterRelationDataTask(parameterDataSource.MinMaxParameterSource, GetFilter, Priority, vehicle);
            Add(parameterRelationDataTask);
            Add(new Cliff<ParameterRelationDataTask>(parameterRelationDataTask, AddRelatedParameterCodesToFilter));
        }
    }

    private void AddRelatedParameterCodesToFilter(ParameterRelationDataTask task)
    {
        var result = task.GetResult();

        // With no related codes, the filter and code lists stay untouched; otherwise the filter is
        // replaced, not combined, by requested plus related codes.
        if (result.RelatedParameterCodes != null && result.RelatedParameterCodes.Count > 0)
        {
            var singleFilter = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(result.RequestedParameterCodes.Concat(result.RelatedParameterCodes)));
            filter = singleFilter;
            GetParametersToRetrieveValuesFor(result);
            requestedParameters = result.RequestedParameterCodes;
            relatedParameters = result.RelatedParameterCodes;
        }
    }
    
    private void GetParametersToRetrieveValuesFor(IRelationsResult result)
    {
        // For each requested code, the other side of every relation it appears in is added once;
        // for example, relation Greater=A, Less=B with A requested adds B.
        foreach (var requested in result.RequestedParameterCodes)
        {
            foreach (var relation in result.Relations)
            {
                if (relation.Greater == requested && !parameterToRetrieveValuesFor.Contains(relation.Less))
                {
                    parameterToRetrieveValuesFor.Add(relation.Less);
                }
                else if (relation.Less == requested && !parameterToRetrieveValuesFor.Contains(relation.Greater))
                {
                    parameterToRetrieveValuesFor.Add(relation.Greater);
                }
            }
        }
    }
}
