/*
 * Builds a parameter request whose filter is narrowed in stages. A translate task turns the
 * parameter-dependent filter into parameter codes, and these are combined with the MSW-dependent
 * filter for the first binding query. That query's bound codes then replace the filter. When
 * relations or coupled parameters must be handled, their codes are bound by a second binding task
 * and merged back into the filter. Each callback rewrites the shared filter field, which later
 * tasks receive as GetFilter, so the order in which Init adds tasks matters. Security, value
 * reading, definition and translation tasks are queued after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Extensions;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class ParameterAndMswNodeFamilyParameterRequestTask : ParameterRequestTaskBase
    {
        #region logs

        private static readonly BothLogs ParameterAndMswNodeFamilyParameterRequestTaskLog = new BothLogs(new DoubleLog(typeof(ParameterAndMswNodeFamilyParameterRequestTask)));

        #endregion

        /// <summary>
        /// Stays fixed after construction; on the translate callback it is ANDed with the
        /// translated parameter-code filter.
        /// </summary>
        private FilterExpression<IParameterFilter> mswDependentFilter;
        /// <summary>
        /// Starts as the caller's filter and is replaced by the translate task's result.
        /// </summary>
        private FilterExpression<IParameterFilter> parameterDependentFilter;
        private TranslateToParameterCodeFilterTask translateToParameterCodesTask;

        /// <summary>
        /// Coupled codes that the first binding query did not already return; the second binding
        /// task fetches only these.
        /// </summary>
        private List<string> relatedCoupledParameterCodes;
        /// <summary>
        /// Filter for the second binding task, built by SetFilterForSecondBindingTask just before
        /// that task runs; it is read through a lambda so that the value set at that point is the
        /// one used.
        /// </summary>
        private FilterExpression<IParameterFilter> relatedFilter;

        /// <summary>
        /// Passes null as the base filter because no usable filter exists until the translate
        /// task's callback has run.
        /// </summary>
        public ParameterAndMswNodeFamilyParameterRequestTask(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle, FilterExpression<IParameterFilter> mswDependentFilter, FilterExpression<IParameterFilter> parameterDependentFilter, IParameterDataSource parameterDataSource,
            ISecuritySource securitySource, ITextDataSource textDataSource, IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource, IParameterCodesSource parameterCodeSource,
            IParameterProperties parameterProperties, ParameterAccessType preferredAccess, int priority, bool abortOnError, bool abortOnAdapterError, ParameterContext context, Fingerprint fingerprint, bool optimizeRanges, ICommandControl commandControl) :
            base(appLayer, sa, vehicle, null, parameterDataSource, securitySource, textDataSource, diagnosticObjectGroupDataSource, parameterCodeSource, parameterProperties, preferredAccess, priority, abortOnError, abortOnAdapterError, context, fingerprint, optimizeRanges, commandControl)
        {
            log = ParameterAndMswNodeFamilyParameterRequestTaskLog;
            this.mswDependentFilter = mswDependentFilter;
            this.parameterDependentFilter = parameterDependentFilter;

            Init();
        }

        private void Init()
        {
            // Uses parameterDependentFilter as given to the constructor; its translated result
            // comes back through the callback on the next line.
            translateToParameterCodesTask = new TranslateToParameterCodeFilterTask(ParameterCodeSource, parameterDependentFilter, vehicle, Priority);
            Add(translateToParameterCodesTask);
            Add(new Cliff<TranslateToParameterCodeFilterTask>(translateToParameterCodesTask, SetParameterCodeFilterAndMswNodeNameFilter));

            // GetFilter is handed over as a delegate, so this task sees whatever filter the
            // preceding callback produced rather than the null from construction.
            bindingTask = new ParameterBindingTask(parameterDataSource, vehicle, GetFilter, Priority, preferredAccess);
            Add(bindingTask);
            // Replaces the combined filter with a plain code list, so every later task filters on
            // codes that actually have bindings.
            Add(new Cliff<ParameterBindingTask>(bindingTask, CreateParameterCodeFilterFromFirstParameterBindingTaskResult));

            if (NeedToHandleParameterRelation())
            {
                parameterRelationDataTask = new ParameterRelationDataTask(parameterDataSource.MinMaxParameterSource, GetFilter, Priority, vehicle);
                Add(parameterRelationDataTask);
                Add(new Cliff<ParameterRelationDataTask>(parameterRelationDataTask, AddRelatedParameterCodesToFilter));
            }

            if (NeedToHandleCoupledParameter())
            {
                // Runs on the first binding task's result, after the relation callback has had the
                // chance to set requestedParameters.
                Add(new Cliff<ParameterBindingTask>(bindingTask, FindCoupledParameter));
            }

            if (NeedToHandleParameterRelation() || NeedToHandleCoupledParameter())
            {
                secondBindingTask = new ParameterBindingTask(parameterDataSource, vehicle, () => relatedFilter, Priority, preferredAccess);
                // The bridge fills relatedFilter immediately before the second binding task runs;
                // added in the other order, that task would query with a null filter.
                Add(new Bridge<ParameterAndMswNodeFamilyParameterRequestTask, ParameterBindingTask>(this, secondBindingTask, SetFilterForSecondBindingTask));
                Add(secondBindingTask);
                Add(new Cliff<ParameterBindingTask>(secondBindingTask, AddRelatedParametersToFilter));
            }

            //Values tasks
            valuesTaskSet = new SequentialTaskSet(Priority);
            AddSequentialValueTask(valuesTaskSet);

            //SecurityDataTask
            if (securitySource != null)
            {
                securityDataTask = new SecurityDataTask(securitySource, vehicle, Priority);
                valuesTaskSet.Add(securityDataTask);
            }

            //ReadDataTask
            if (shallReadValues || readRelatedValues)
            {
                // Reading is started only after security data, and only when values or related
                // values are wanted.
                valuesTaskSet.Add(new Cliff(this, InitiateReadingOfValues));
                readDataTask = new ReadDataTask(appLayer, sa, vehicle, Priority, abortOnError, abortOnAdapterError, fingerprint, optimizeRanges, commandControl);
                valuesTaskSet.Add(readDataTask);
            }

            //Definition tasks
            definitionTask = new ParameterDefinitionTask(parameterDataSource, GetFilter, Priority, ((parameterProperties.Flags & ParameterProperty.Groups) > 0), ((parameterProperties.Flags & ParameterProperty.TranslatedTexts) > 0), vehicle);
            AddSequentialDbTaskInBackground(definitionTask);

            // Texts are collected in the sequence and translated in the background only when
            // translated texts are requested.
            if ((parameterProperties.Flags & ParameterProperty.TranslatedTexts) > 0)
            {
                areTextsTranslated = true;
                textsForTranslation = new List<TextPropertyValue>();

                var getTextsTask = new Cliff(this, GetTextsFromTasks);
                AddSequentialDbTask(getTextsTask);
                translationTask = new TranslationTask(textDataSource, textsForTranslation, Priority);
                AddSequentialDbTaskInBackground(translationTask);
            }
        }

        /// <summary>
        /// Flattens every binding list into its codes and removes duplicates; e.g. result {A:[a1],
        /// B:[b1,b2]} gives the filter [A, B].
        /// </summary>
        private void CreateParameterCodeFilterFromFirstParameterBindingTaskResult(ParameterBindingTask task)
        {
            var parameterCodes = new List<string>();
            foreach (var bindings in task.GetResult())
            {
                parameterCodes.AddRange(bindings.Value.Select(b => b.ParameterCode));
            }

            filter = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(parameterCodes.Distinct().ToList()));
        }

        private void SetParameterCodeFilterAndMswNodeNameFilter(TranslateToParameterCodeFilterTask task)
        {
            parameterDependentFilter = task.GetResult();
            filter = FilterExpression<IParameterFilter>.And(mswDependentFilter, parameterDependentFilter);
        }

        /// <summary>
        /// Leaves the filter from the first binding untouched when there are no related codes;
        /// otherwise it becomes the requested codes followed by the related ones.
        /// </summary>
        private void AddRelatedParameterCodesToFilter(ParameterRelationDataTask task)
        {
            var relationResult = task.GetResult();
            if (relationResult.RelatedParameterCodes != null && relationResult.RelatedParameterCodes.Count > 0)
            {
                var filterExpression = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(relationResult.RequestedParameterCodes.Concat(relationResult.RelatedParameterCodes)));
                filter = filterExpression;
                GetParametersToRetrieveValuesFor(relationResult);
                requestedParameters = relationResult.RequestedParameterCodes;
                relatedParameters = relationResult.RelatedParameterCodes;
            }
        }

        /// <summary>
        /// For each requested code, adds the code on the other side of each relation that contains
        /// it, skipping codes already listed; e.g. requested [A] with relations (Greater A, Less B)
        /// and (Greater C, Less A) adds B and C.
        /// </summary>
        private void GetParametersToRetrieveValuesFor(IRelationsResult result)
        {
            foreach (var parameterCode in result.RequestedParameterCodes)
            {
                foreach (var relation in result.Relations)
                {
                    if (relation.Greater == parameterCode && !parameterToRetrieveValuesFor.Contains(relation.Less))
                    {
                        parameterToRetrieveValuesFor.Add(relation.Less);
                    }
                    else if (relation.Less == parameterCode && !parameterToRetrieveValuesFor.Contains(relation.Greater))
                    {
                        parameterToRetrieveValuesFor.Add(relation.Greater);
                    }
                }
            }
        }

        /// <summary>
        /// With no requested parameters, every bound code is searched for couplings. Otherwise only
        /// the requested codes are searched.
        /// </summary>
        private void FindCoupledParameter(ParameterBindingTask task)
        {
            var bindingsresult = task.GetResult();

            var coupledParameterCodes = new List<string>();

            foreach (var bindingCode in bindingsresult.Keys)
            {
                if (requestedParameters.Count == 0 || requestedParameters.Contains(bindingCode))
                {
                    coupledParameterCodes.AddRange(bindingsresult[bindingCode].FindCoupledParameterCodes());
                }
            }

            //Only retrieve values for the coupled parameters if related values are to be read
            if (readRelatedValues)
            {
                foreach (var coupledparameter in coupledParameterCodes)
                {
                    if (!parameterToRetrieveValuesFor.Contains(coupledparameter))
                    {
                        parameterToRetrieveValuesFor.Add(coupledparameter);
                    }
                }
            }

            // Keeps only codes not already bound; e.g. keys [A, B] with coupled [B, C] leaves [C]
            // for the second binding query.
            relatedCoupledParameterCodes = coupledParameterCodes.Where(c => !bindingsresult.Keys.Contains(c)).ToList();
        }

        /// <summary>
        /// Merges the second binding's keys in front of the current filter codes and removes
        /// duplicates; e.g. keys [C, B] and filter [A, B] give [C, B, A].
        /// </summary>
        private void AddRelatedParametersToFilter(ParameterBindingTask task)
        {
            var bindingResult = task.GetResult();

            if (bindingResult != null && filter != null)
            {
                var filterAsSingleExpression = filter as SingleExpression<IParameterFilter>;
                var filterOfFilterAsSingleExpression = filterAsSingleExpression.FilterObject as ParameterCodeFilter;

                var filterExpression = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(bindingResult.Keys.Concat(filterOfFilterAsSingleExpression.ParameterCodes).Distinct()));
                filter = filterExpression;
            }
        }

        /// <summary>
        /// Collects coupled codes first and then relation codes, without duplicates; e.g. coupled
        /// [C, C] and related [D, C] give [C, D]. If both are null, the filter has an empty code
        /// list.
        /// </summary>
        private void SetFilterForSecondBindingTask(ParameterAndMswNodeFamilyParameterRequestTask from, ParameterBindingTask to)
        {
            var parameterCodes = new List<string>();
            if (relatedCoupledParameterCodes != null)
            {
                parameterCodes = relatedCoupledParameterCodes.Distinct().ToList();
            }

            if (relatedParameters != null)
            {
                parameterCodes = parameterCodes.Distinct().Concat(relatedParameters).Distinct().ToList();
            }

            var parameterCodeFilter = new ParameterCodeFilter(parameterCodes);
            relatedFilter = new SingleExpression<IParameterFilter>(parameterCodeFilter);
        }
    }
}
