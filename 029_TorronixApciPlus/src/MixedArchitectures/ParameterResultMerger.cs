/*
 * Merges one Tea2 parameter result and one Tea2Plus parameter result into a single mixed result,
 * pairing entries from the two sides by parameter id code. When a code has a parameter on both
 * sides, the values are compared: equal values become a MixedParameter, and differing values
 * become a value-conflict exception that holds each node's parameter from both sides. Errors on
 * either side are combined with the other side's parameter or error. Merge runs the steps in a
 * fixed order over shared per-call state (the mixed parameter and exception lists, the
 * related-parameter lists and the mixed context), and later steps skip codes that earlier steps
 * already placed. Both result properties must be set before Merge, and either both results have a
 * parameter context or neither does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.MixedArchitectures
{
  public class ParameterResultMerger
  {
    /// <summary>
    /// Both this and Tea2PlusParameterResult must be non-null when Merge is called, or it throws
    /// InvalidOperationException.
    /// </summary>
    public Tea2.ParameterResults Tea2ParameterResult { get; set; }
    public Tea2Plus.Results.ParameterResults Tea2PlusParameterResult { get; set; }

    public ParameterResultMerger()
    {
      Tea2PlusParameterResult = null;
      Tea2ParameterResult = null;
    }

    /// <summary>
    /// Builds a new MixedParameterResults on each call from the two input results, which are read
    /// but never changed. Step order matters: Tea2Plus errors and parameters go first, and the Tea2
    /// steps then skip any code already in the mixed lists, so each code lands at most once.
    /// </summary>
    public IParameterResults Merge()
    {
      // Resets all per-call state, so a second Merge does not add to the lists built by the first.
      Clear();
      ThrowExceptionIfOneResultTypeIsMissing();
      // Must run before the merge steps, which look up entries in tea2Related and tea2PlusRelated.
      ExtractFromContexts();

      MergeTea2PlusErrors();
      MergeTea2PlusParameters();
      MergeTea2Parameters();
      MergeTea2Errors();
      // Runs last because it filters the related parameters against the finished mixedParameters
      // and mixedExceptions.
      MergeParameterContexts();

      var result = new MixedParameterResults(mixedParameters, mixedExceptions);
      result.ParameterContext = mixedContext;
      return result;
    }

    /// <summary>
    /// Log.Error returns the exception it is given, so the throw statements can log and throw in
    /// one expression.
    /// </summary>
    private static readonly BothLogs Log =
      new BothLogs(new DoubleLog(typeof(ParameterResultMerger)));

    private List<IParameter> mixedParameters;

    private List<ParameterException> mixedExceptions;

    /// <summary>
    /// These two stay null when neither result has a context, and the merge steps then skip their
    /// lookups in related parameters.
    /// </summary>
    private List<IParameter> tea2PlusRelated;
    private List<IParameter> tea2Related;

    /// <summary>
    /// Stays null when there are no contexts, so the result then has no ParameterContext.
    /// </summary>
    private ParameterContext mixedContext;

    private void Clear()
    {
      mixedParameters = new List<IParameter>();
      mixedExceptions = new List<ParameterException>();

      tea2PlusRelated = null;
      tea2Related = null;

      mixedContext = null;
    }

    /// <summary>
    /// Each related list is the context's related parameters plus the requested parameters that the
    /// result did not return. A requested parameter that is missing on one side can then still be
    /// paired with the same code on the other side.
    /// </summary>
    private void ExtractFromContexts()
    {
      ParameterContext tea2PlusContext = Tea2PlusParameterResult.ParameterContext;
      ParameterContext tea2Context = Tea2ParameterResult.ParameterContext;

      if (tea2PlusContext != null && tea2Context != null)
      {
        tea2PlusRelated = tea2PlusContext.RelatedParameters.ToList();
        foreach (Tea2PlusParameter p in tea2PlusContext.RequestedParameters)
        {
          if (!Tea2PlusParameterResult.Contains(p.Id))
          {
            tea2PlusRelated.Add(p);
          }
        }

        tea2Related = tea2Context.RelatedParameters.ToList();
        foreach (Tea2Parameter parameter in tea2Context.RequestedParameters)
        {
          if (!Tea2ParameterResult.Contains(parameter.Id))
          {
            tea2Related.Add(parameter);
          }
        }
      }
      else if (tea2PlusContext != null || tea2Context != null)
      {
        // Having a context on only one side is rejected, because every later context step reads
        // both contexts.
        ThrowOneContextMissingException();
      }
    }

    /// <summary>
    /// For each Tea2Plus error, the Tea2 counterpart is taken from the first source that has it: a
    /// valid Tea2 parameter, then a Tea2 error with the same code, then a Tea2 related parameter.
    /// With no counterpart, the Tea2Plus error is added unchanged.
    /// </summary>
    private void MergeTea2PlusErrors()
    {
      foreach (ParameterException tea2PlusError in Tea2PlusParameterResult.Errors)
      {
        // The Tea2Plus id is converted so it can be looked up in the Tea2 result by
        // Tea2ParameterId.
        var paraId = new Tea2ParameterId(tea2PlusError.ParameterId);
        if (Tea2ParameterResult.Contains(paraId))
        {
          var tea2Parameter = (Tea2Parameter)Tea2ParameterResult[paraId];
          MergeTea2PlusErrorWithValidTea2Parameter(tea2PlusError, tea2Parameter);
        }
        else
        {
          // SingleOrDefault throws InvalidOperationException if two Tea2 errors share the same
          // code.
          ParameterException tea2Error = Tea2ParameterResult.Errors
            .SingleOrDefault(p => p.ParameterId.Code == tea2PlusError.ParameterId.Code);

          if (tea2Error != null)
          {
            MergeTea2PlusErrorWithTea2Error(tea2PlusError, tea2Error);
          }
          else if (tea2Related != null)
          {
            var oldPara = (Tea2Parameter)tea2Related.SingleOrDefault(p => p.Id.Equals(paraId));
            if (oldPara != null)
            {
              MergeTea2PlusErrorWithValidTea2Parameter(tea2PlusError, oldPara);
            }
            else
            {
              AddException(tea2PlusError);
            }
          }
          else
          {
            AddException(tea2PlusError);
          }
        }
      }
    }

    /// <summary>
    /// Value conflicts are combined node by node. Any other Tea2Plus error is wrapped in a
    /// MergeException together with the valid Tea2 parameter.
    /// </summary>
    private void MergeTea2PlusErrorWithValidTea2Parameter(ParameterException tea2PlusError, Tea2Parameter tea2Parameter)
    {
      var exception = tea2PlusError.InnerException as ParameterValueConflictException;
      if (exception != null)
      {
        MergeTea2PlusValueConflictWithValidTea2Parameter(exception, tea2Parameter);
      }
      else
      {
        MergeTea2PlusNonValueConlictErrorWithValidTea2Parameter(tea2PlusError, tea2Parameter);
      }
    }

    private void MergeTea2PlusNonValueConlictErrorWithValidTea2Parameter(ParameterException tea2PlusError,
                                                                         Tea2Parameter tea2Parameter)
    {
      MixedPair tea2Pair = new MixedPair() { Parameter = tea2Parameter };
      MixedPair tea2PlusPair = new MixedPair() { Exception = tea2PlusError };
      // The Tea2 side carries the parameter and the Tea2Plus side carries the error, which
      // MergeExceptionType.Tea2PlusError marks.
      AddException(new MergeException(tea2Pair, tea2PlusPair, tea2PlusError.ParameterId, MergeExceptionType.Tea2PlusError));
    }

    private void MergeTea2PlusValueConflictWithValidTea2Parameter(ParameterValueConflictException valueConflict,
                                                                  Tea2Parameter tea2Parameter)
    {
      // Starts from the Tea2 parameter's per-node values and adds the nodes from the Tea2Plus
      // conflict. A node id present on both sides makes Dictionary.Add throw ArgumentException.
      var nodeParameters = GetNodeParameters(tea2Parameter);
      AddNodeParameters(nodeParameters, valueConflict.NodeParameters);
      AddException(new ParameterException(tea2Parameter.Id, new ParameterValueConflictException(nodeParameters)));
    }

    /// <summary>
    /// Only when both errors are value conflicts are their node sets joined into one conflict.
    /// Every other combination becomes a MergeException that keeps both errors.
    /// </summary>
    private void MergeTea2PlusErrorWithTea2Error(ParameterException tea2PlusError, ParameterException tea2Error)
    {
      var paraId = tea2PlusError.ParameterId;
      var tea2PlusValueConflict = tea2PlusError.InnerException as ParameterValueConflictException;
      if (tea2PlusValueConflict != null)
      {
        var tea2ValueConflict = tea2Error.InnerException as ParameterValueConflictException;
        if (tea2ValueConflict != null)
        {
          AddException(MergeValueConflicts(paraId, tea2PlusValueConflict, tea2ValueConflict));
          return;
        }
      }
      AddException(CreateMergeException(paraId, tea2PlusError, tea2Error));
    }

    private void AddException(ParameterException exception)
    {
      mixedExceptions.Add(exception);
    }

    private static MergeException CreateMergeException(IParameterId parameterId, ParameterException tea2PlusError,
                                                       ParameterException tea2Error)
    {
      var tea2Pair = new MixedPair() { Exception = tea2Error };
      var tea2PlusPair = new MixedPair() { Exception = tea2PlusError };

      return new MergeException(tea2Pair, tea2PlusPair, parameterId, MergeExceptionType.Tea2AndTea2PlusError);
    }

    /// <summary>
    /// Tea2Plus nodes are added first, then Tea2 nodes, into a new dictionary. For example,
    /// Tea2Plus nodes {A, B} and Tea2 nodes {C} give one conflict over A, B and C.
    /// </summary>
    private static ParameterException MergeValueConflicts(IParameterId parameterId,
                                                          ParameterValueConflictException innerTea2Plus,
                                                          ParameterValueConflictException innerTea2)
    {
      var nodeParameters = new Dictionary<INodeId, IParameter>();
      AddNodeParameters(nodeParameters, innerTea2Plus.NodeParameters);
      AddNodeParameters(nodeParameters, innerTea2.NodeParameters);
      return new ParameterException(parameterId, new ParameterValueConflictException(nodeParameters));
    }

    /// <summary>
    /// ExtractFromContexts has already thrown if only one context exists, so a null Tea2Plus
    /// context here means both are null.
    /// </summary>
    private void MergeParameterContexts()
    {
      if (Tea2PlusParameterResult.ParameterContext == null)
      {
        return;
      }

      // Parameters decided in the requested phase are left out, so the related list holds only
      // codes not yet placed.
      IList<IParameter> relatedParameters = MergeRelatedParameters();
      // Takes out entries whose code appears in neither original context's related list (the
      // unreturned requested parameters added by ExtractFromContexts) and turns them into
      // requested parameters.
      List<IParameter> requestedParameters = RemoveNonRelated(relatedParameters);

      // The merged parameters follow those moved entries in the requested list.
      requestedParameters.AddRange(GetRequestedParameters());

      IList<Relation> relations = MergeRelations();

      mixedContext = new ParameterContext(relatedParameters, requestedParameters, relations);
    }

    /// <summary>
    /// Collects first and removes afterwards, because removing from a list inside its own foreach
    /// would throw.
    /// </summary>
    private List<IParameter> RemoveNonRelated(IList<IParameter> relatedParameters)
    {
      var nonRelated = new List<IParameter>();
      foreach (IParameter parameter in relatedParameters)
      {
        if (!AnyTea2PlusRelatedParameter(parameter) && !AnyTea2RelatedParameter(parameter))
        {
          nonRelated.Add(parameter);
        }
      }

      foreach (IParameter parameter in nonRelated)
      {
        relatedParameters.Remove(parameter);
      }

      return nonRelated;
    }

    /// <summary>
    /// Checks against the context's original related parameters, not the extended tea2Related list.
    /// </summary>
    private bool AnyTea2RelatedParameter(IParameter parameter)
    {
      return Tea2ParameterResult.ParameterContext.RelatedParameters
        .Any(p => p.Id.Code.Equals(parameter.Id.Code));
    }

    private bool AnyTea2PlusRelatedParameter(IParameter parameter)
    {
      return Tea2PlusParameterResult.ParameterContext.RelatedParameters
        .Any(p => p.Id.Code.Equals(parameter.Id.Code));
    }

    /// <summary>
    /// Tea2Plus relations are copied in full. A Tea2 relation is added only if no relation already
    /// in the list Equals it, so duplicates within the Tea2Plus list are kept.
    /// </summary>
    private IList<Relation> MergeRelations()
    {
      var relations = new List<Relation>();
      relations.AddRange(Tea2PlusParameterResult.ParameterContext.Relations);
      foreach (Relation relation in Tea2ParameterResult.ParameterContext.Relations)
      {
        if (!relations.Any(r => r.Equals(relation)))
        {
          relations.Add(relation);
        }
      }
      return relations;
    }

    private IList<IParameter> MergeRelatedParameters()
    {
      var relatedParameters = new List<IParameter>();
      MergeRelatedTea2PlusParameters(relatedParameters);
      MergeRelatedTea2Parameters(relatedParameters);

      return relatedParameters;
    }

    /// <summary>
    /// Codes already present as a merged parameter or exception are skipped. A Tea2Plus related
    /// parameter with a matching Tea2 related parameter is merged. When their values differ, the
    /// conflict goes to mixedExceptions, and nothing is added to the related list.
    /// </summary>
    private void MergeRelatedTea2PlusParameters(List<IParameter> relatedParameters)
    {
      foreach (Tea2PlusParameter tea2PlusParameter in tea2PlusRelated)
      {
        if (!mixedParameters.Any(p => p.Id.Code.Equals(tea2PlusParameter.Id.Code))
            && !mixedExceptions.Any(e => e.ParameterId.Code.Equals(tea2PlusParameter.Id.Code)))
        {
          // Matched by code only, and SingleOrDefault throws if two Tea2 related entries share a
          // code.
          var tea2Parameter = (Tea2Parameter)tea2Related.SingleOrDefault(t => t.Id.Code.Equals(tea2PlusParameter.Id.Code));
          if (tea2Parameter != null)
          {
            MixedParameter newMixedParameter = MergeTea2PlusParameterWithTea2Parameter(tea2PlusParameter, tea2Parameter);
            if (newMixedParameter != null)
            {
              relatedParameters.Add(newMixedParameter);
            }
          }
          else
          {
            relatedParameters.Add(tea2PlusParameter);
          }
        }
      }
    }

    /// <summary>
    /// Adds only Tea2 related parameters whose code is not already in the merged parameters, the
    /// exceptions or the related list built from the Tea2Plus side.
    /// </summary>
    private void MergeRelatedTea2Parameters(List<IParameter> relatedParameters)
    {
      foreach (Tea2Parameter tea2Parameter in tea2Related)
      {
        if (!mixedParameters.Any(p => p.Id.Code.Equals(tea2Parameter.Id.Code)) 
            && !mixedExceptions.Any(e => e.ParameterId.Code.Equals(tea2Parameter.Id.Code))
            && !relatedParameters.Any(p => p.Id.Code.Equals(tea2Parameter.Id.Code)))
        {
          relatedParameters.Add(tea2Parameter);
        }
      }
    }

    /// <summary>
    /// Returns the live mixedParameters list itself, not a copy.
    /// </summary>
    private IEnumerable<IParameter> GetRequestedParameters()
    {
      return mixedParameters;
    }

    /// <summary>
    /// Runs after both parameter steps. A Tea2 error whose code already has an exception is
    /// dropped. Otherwise it is paired with a Tea2Plus related parameter of the same id if there is
    /// one, or added unchanged.
    /// </summary>
    private void MergeTea2Errors()
    {
      foreach (ParameterException tea2Error in Tea2ParameterResult.Errors)
      {
        var tea2PlusParameter =
          (Tea2PlusParameter)tea2PlusRelated?.SingleOrDefault(p => tea2Error.ParameterId.Equals(new Tea2ParameterId(p.Id)));

        if (mixedExceptions.All(e => e.ParameterId.Code != tea2Error.ParameterId.Code))
        {
          if (tea2PlusParameter != null)
          {
            MergeTea2PlusParameterWithTea2Error(tea2PlusParameter, tea2Error);
          }
          else
          {
            AddException(tea2Error);
          }
        }
      }
    }

    /// <summary>
    /// Tea2 parameters whose code was already merged or turned into an exception by the Tea2Plus
    /// steps are skipped. The rest are paired with a Tea2Plus related parameter of the same id, or
    /// added as plain Tea2 parameters.
    /// </summary>
    private void MergeTea2Parameters()
    {
      foreach (Tea2Parameter tea2Parameter in Tea2ParameterResult)
      {
        var tea2PlusParameter = (Tea2PlusParameter)tea2PlusRelated?.SingleOrDefault(p => tea2Parameter.Id.Equals(new Tea2ParameterId(p.Id)));
        if (mixedExceptions.All(e => e.ParameterId.Code != tea2Parameter.Id.Code) &&
            mixedParameters.All(e => e.Id.Code != tea2Parameter.Id.Code))
        {
          if (tea2PlusParameter != null)
          {
            MixedParameter mixed = MergeTea2PlusParameterWithTea2Parameter(tea2PlusParameter, tea2Parameter);
            if (mixed != null)
            {
              AddParameter(mixed);
            }
          }
          else
          {
            AddParameter(tea2Parameter);
          }
        }
      }
    }

    /// <summary>
    /// Mirrors MergeTea2PlusErrors: a valid Tea2 parameter, then a Tea2 error, then a Tea2 related
    /// parameter is tried as the counterpart. A Tea2Plus parameter with none of these is kept as it
    /// is.
    /// </summary>
    private void MergeTea2PlusParameters()
    {
      foreach (Tea2PlusParameter tea2PlusParameter in Tea2PlusParameterResult)
      {
        if (Tea2ParameterResult.Contains((Tea2ParameterId)tea2PlusParameter.Id))
        {
          var tea2Parameter = (Tea2Parameter)Tea2ParameterResult[(Tea2ParameterId)tea2PlusParameter.Id];
          MixedParameter newParameter = MergeTea2PlusParameterWithTea2Parameter(tea2PlusParameter, tea2Parameter);
          if (newParameter != null)
          {
            AddParameter(newParameter);
          }
        }
        else
        {
          ParameterException tea2Error = Tea2ParameterResult.Errors
            .SingleOrDefault(p => p.ParameterId.Code == tea2PlusParameter.Id.Code);

          if (tea2Error != null)
          {
            MergeTea2PlusParameterWithTea2Error(tea2PlusParameter, tea2Error);
          }
          else if (tea2Related != null)
          {
            // The id is built as a Tea2ParameterId so that Equals compares it against Tea2 ids of
            // the same type.
            var recompeniseParameterId = new Tea2ParameterId(tea2PlusParameter.Id);
            var oldPara = (Tea2Parameter)tea2Related.SingleOrDefault(p => p.Id.Equals(recompeniseParameterId));
            if (oldPara != null)
            {
              MixedParameter newParameter = MergeTea2PlusParameterWithTea2Parameter(tea2PlusParameter, oldPara);
              if (newParameter != null)
              {
                AddParameter(newParameter);
              }
            }
            else
            {
              AddParameter(tea2PlusParameter);
            }
          }
          else
          {
            AddParameter(tea2PlusParameter);
          }
        }
      }
    }

    /// <summary>
    /// A Tea2 value conflict absorbs the Tea2Plus parameter's node values into one conflict. Any
    /// other Tea2 error becomes a MergeException of type Tea2Error, with the Tea2Plus parameter as
    /// the valid side.
    /// </summary>
    private void MergeTea2PlusParameterWithTea2Error(Tea2PlusParameter tea2PlusParameter, ParameterException tea2Error)
    {
      var exception = tea2Error.InnerException as ParameterValueConflictException;
      if (exception != null)
      {
        var nodeParameters = GetNodeParameters(tea2PlusParameter);
        AddNodeParameters(nodeParameters, exception.NodeParameters);
        AddException(new ParameterException(tea2PlusParameter.Id, new ParameterValueConflictException(nodeParameters)));
      }
      else
      {
        var tea2Pair = new MixedPair() { Exception = tea2Error };
        var tea2PlusError = new MixedPair() { Parameter = tea2PlusParameter };
        AddException(new MergeException(tea2Pair, tea2PlusError, tea2PlusParameter.Id, MergeExceptionType.Tea2Error));
      }
    }

    private void AddParameter(IParameter mixedParameter)
    {
      mixedParameters.Add(mixedParameter);
    }

    /// <summary>
    /// Copies entries with Dictionary.Add, so a node id already in the target throws
    /// ArgumentException instead of being overwritten.
    /// </summary>
    private static void AddNodeParameters(Dictionary<INodeId, IParameter> dictionary, IDictionary<INodeId, IParameter> nodeParameters)
    {
      foreach (KeyValuePair<INodeId, IParameter> nodeParameter in nodeParameters)
      {
        dictionary.Add(nodeParameter.Key, nodeParameter.Value);
      }
    }

    /// <summary>
    /// Returns null when the values differ, after recording a value-conflict exception. Every
    /// caller checks for null before adding the result.
    /// </summary>
    private MixedParameter MergeTea2PlusParameterWithTea2Parameter(Tea2PlusParameter tea2PlusParameter,
                                                                   Tea2Parameter tea2Parameter)
    {
      MixedParameter newParameter;

      if (AreValuesEqual(tea2PlusParameter, tea2Parameter))
      {
        newParameter = new MixedParameter(tea2PlusParameter, tea2Parameter);
      }
      else
      {
        // Tea2 nodes are added first, then Tea2Plus nodes, and the exception is filed under the
        // Tea2Plus id.
        var nodeParameters = new Dictionary<INodeId, IParameter>();
        AddNodeParameters(nodeParameters, GetNodeParameters(tea2Parameter));
        AddNodeParameters(nodeParameters, GetNodeParameters(tea2PlusParameter));
        var exception = new ParameterValueConflictException(nodeParameters);

        AddException(new ParameterException(tea2PlusParameter.Id, exception));
        newParameter = null;
      }

      return newParameter;
    }

    private static Dictionary<INodeId, IParameter> GetNodeParameters(Tea2PlusParameter tea2PlusParameter)
    {
      return tea2PlusParameter.nodeParameters.ToDictionary(kvp => (INodeId)kvp.Key, kvp => (IParameter)kvp.Value);
    }

    private static Dictionary<INodeId, IParameter> GetNodeParameters(Tea2Parameter tea2Parameter)
    {
      return tea2Parameter.nodeParameters.ToDictionary(kvp => (INodeId)kvp.Key, kvp => (IParameter)kvp.Value);
    }

    /// <summary>
    /// Scalars are compared after rounding, and a Tea2 enum is compared as a boolean when the
    /// Tea2Plus side is a bool. All other pairs fall back to comparing PrimitiveValue directly.
    /// </summary>
    private bool AreValuesEqual(Tea2PlusParameter tea2PlusParameter, Tea2Parameter tea2Parameter)
    {
      if (tea2Parameter.Value is ScalarRecord)
      {
        // AreRoundedScalarsEqual casts the Tea2Plus value to Tea2PlusScalarRecord, so that cast
        // throws InvalidCastException if the Tea2Plus value is not a scalar record.
        return AreRoundedScalarsEqual(tea2PlusParameter, tea2Parameter);
      }

      if (tea2Parameter.Value is EnumRecord &&
          tea2PlusParameter.Value is Tea2PlusBoolRecord)
      {
        return AreBooleansEqual(tea2PlusParameter, tea2Parameter);
      }

      return tea2PlusParameter.PrimitiveValue.Equals(tea2Parameter.PrimitiveValue);
    }

    private static bool AreBooleansEqual(Tea2PlusParameter tea2PlusParameter, Tea2Parameter tea2Parameter)
    {
      // Convert.ToBoolean maps a numeric 0 to false and any other number to true, and parses the
      // strings "True" and "False".
      var tea2Value = Convert.ToBoolean(tea2Parameter.PrimitiveValue.Value);
      return ((Tea2PlusBoolRecord)tea2PlusParameter.Value).Value.Value.Equals(tea2Value);
    }

    /// <summary>
    /// Each side is rounded to its own DefaultNumberOfDecimals with Decimal.Round, which rounds
    /// halves to even. For example, Tea2 1.234 at 2 decimals becomes 1.23, while Tea2Plus 1.2349 at
    /// 3 decimals becomes 1.235, so these two are not equal.
    /// </summary>
    private static bool AreRoundedScalarsEqual(Tea2PlusParameter tea2PlusParameter, Tea2Parameter tea2Parameter)
    {
      var tea2ScalarRecord = (ScalarRecord)tea2Parameter.Value;
      var tea2Value = new PrimitiveValue(tea2ScalarRecord.DefaultValue.Type,
                                         Decimal.Round((decimal)tea2ScalarRecord.DefaultValue,
                                                       tea2ScalarRecord.DefaultNumberOfDecimals),
                                         tea2ScalarRecord.DefaultValue.FormatProvider);

      var tea2PlusScalarRecord = (Tea2PlusScalarRecord)tea2PlusParameter.Value;

      var tea2PlusValue = new PrimitiveValue(tea2PlusScalarRecord.DefaultValue.Type, Decimal.Round((decimal)tea2PlusScalarRecord.DefaultValue,
                                                                                                   tea2PlusScalarRecord.DefaultNumberOfDecimals),
                                             tea2PlusScalarRecord.DefaultValue.FormatProvider);
      return tea2PlusValue.Equals(tea2Value, true);
    }

    /// <summary>
    /// Both inputs are required. A missing one is rejected here, before any state is read.
    /// </summary>
    private void ThrowExceptionIfOneResultTypeIsMissing()
    {
      if (Tea2ParameterResult == null || Tea2PlusParameterResult == null)
      {
        throw Log.Error(new InvalidOperationException("Results to merge must be from different architectures."));
      }
    }

    private void ThrowOneContextMissingException()
    {
      throw Log.Error(new InvalidOperationException("Results to merge must both use or both not use a parameter context."));
    }
  }
}
