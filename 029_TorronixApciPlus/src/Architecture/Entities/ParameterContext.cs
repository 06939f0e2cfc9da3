/*
 * Holds the state used to show and validate a set of parameters: the requested parameters being
 * worked on, related parameters they refer to, and relations that order pairs of parameter codes.
 * IsValid checks a proposed value in several steps. It first applies the record's own check. For
 * scalars it then applies minimum and maximum bounds from GetMinValue and GetMaxValue, which
 * tighten the record's limits using the values of related or requested parameters, converted to
 * the checked parameter's unit. ApplyDisplayConditions parses each requested parameter's display
 * condition and evaluates it with this object as the IEvaluationContext. GetValue then resolves
 * each operand code, requested before related, and walks struct, array and bit-field paths. The
 * Add methods keep a code from sitting in both requested and related at once.
 */
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Conditions;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Entities;

public class ParameterContext : ICloneable, IEvaluationContext
{
    /// <summary>
    /// IsValid throws for Display and ApplyDisplayConditions throws for Validation, so only Both
    /// passes both checks.
    /// </summary>
    public enum ParameterContextScope
    {
        Both,     // this means that context may be used to calculate parameter values as well as parameter validation
        Display,  // this means that context can only be used to calculate parameter values
        Validation// this means that context can only be used for parameter validation
    }
    /// <summary>
    /// Stays NotSet until VehicleRef or NodeRef is first assigned. That first assignment fixes the
    /// type and makes any later assignment of either property throw.
    /// </summary>
    public enum ParameterContextType
    {
        NotSet,
        Vehicle,
        Node
    }

    private IVehicle vehicleRef;

    private INode nodeRef;

    private ParameterContextType contextType;

    /// <summary>
    /// Pairs of codes with a Less and a Greater side. GetMinValue and GetMaxValue read them to
    /// derive bounds, and GetMinParameters and GetMaxParameters report them by code.
    /// </summary>
    internal RelationCollection relations;

    /// <summary>
    /// Searched for relation bounds after lookup misses in nothing else, and for condition operands
    /// after requested parameters. AddRelatedParameters skips codes already requested, and
    /// AddRequestedParameters removes codes from here.
    /// </summary>
    internal RelatedParameterCollection relatedParameters;

    internal RequestedParametersCollection requestedParameters;

    /// <summary>
    /// Starts with empty collections so the Add, Remove and lookup methods can run without null
    /// checks.
    /// </summary>
    public ParameterContext()
    {
        relatedParameters = new RelatedParameterCollection(new List<IParameter>());
        requestedParameters = new RequestedParametersCollection(new List<IParameter>());
        relations = new RelationCollection(new List<Relation>());
    }

    /// <summary>
    /// Wraps the given lists as they are; no check here stops a code from appearing in both the
    /// related and the requested list.
    /// </summary>
    public ParameterContext(IList<IParameter> relatedParameters, IList<IParameter> requestedParameters, IList<Relation> relations)
    {
        this.relatedParameters = new RelatedParameterCollection(relatedParameters);
        this.requestedParameters = new RequestedParametersCollection(requestedParameters);
        this.relations = new RelationCollection(relations);
    }

    /// <summary>
    /// Gives counts only, for example "{Requested.Count: 2, Related.Count: 1, Relations.Count: 3}".
    /// </summary>
    public override string ToString()
    {
        return $"{{Requested.Count: {RequestedParameters.Count()}" +
               $", Related.Count: {RelatedParameters.Count}" +
               $", Relations.Count: {Relations.Count}}}";
    }

    /// <summary>
    /// With verbose set, lists the requested and related codes and the relation texts through
    /// ApiLogger.FormatWithCount; otherwise returns the short count form.
    /// </summary>
    public string ToString(bool verbose)
    {
        return verbose
            ? $"{ApiLogger.FormatWithCount("requested", requestedParameters.Select(p => p.Id.Code))}, " +
              $"{ApiLogger.FormatWithCount("related", relatedParameters.Select(p => p.Id.Code))}, " +
              $"{ApiLogger.FormatWithCount("relations", relations.Select(r => r.ToString()))}"
            : ToString();
    }

    public ReadOnlyCollection<Relation> Relations => relations.AsReadOnly();
    /// <summary>
    /// Replaces the whole collection instead of merging into the current one.
    /// </summary>
    internal void SetRelations(RelationCollection value)
    {
        relations = value;
    }

    internal void AddRelations(IEnumerable<Relation> relations)
    {
        this.relations.Add(relations);
    }


    public ReadOnlyCollection<IParameter> RelatedParameters => relatedParameters.AsReadOnly();

    internal void SetRelatedParameters(RelatedParameterCollection value)
    {
        relatedParameters = value;
    }

    /// <summary>
    /// Drops any parameter whose code is already requested, so a requested entry always wins over a
    /// related one with the same code.
    /// </summary>
    internal void AddRelatedParameters(IEnumerable<IParameter> parameters)
    {
        relatedParameters.Add(parameters.Where(p => !requestedParameters.Contains(p.Id.Code)).ToList());
    }

    public ReadOnlyCollection<IParameter> RequestedParameters => requestedParameters.AsReadOnly();

    /// <summary>
    /// Can be set once per instance. Because it shares contextType with NodeRef, setting either one
    /// blocks the other, even when the value assigned is null.
    /// </summary>
    internal IVehicle VehicleRef
    {
        get => vehicleRef;
        set
        {
            if (contextType == ParameterContextType.NotSet)
            {
                vehicleRef = value;
                contextType = ParameterContextType.Vehicle;
            }
            else
            {
                throw new InvalidOperationException("Can only be set once.");
            }
        }
    }

    internal INode NodeRef
    {
        get => nodeRef;
        set
        {
            if (contextType == ParameterContextType.NotSet)
            {
                nodeRef = value;
                contextType = ParameterContextType.Node;
            }
            else
            {
                throw new InvalidOperationException("Can only be set once.");
            }
        }
    }

    public ParameterContextType ContextType => contextType;

    /// <summary>
    /// Defaults to Both, so a new context allows both display evaluation and validation.
    /// </summary>
    public ParameterContextScope Scope { get; set; } = ParameterContextScope.Both;

    /// <summary>
    /// Replaces the collection directly, without removing codes that are also present in the
    /// related parameters.
    /// </summary>
    internal void SetRequestedParameters(RequestedParametersCollection value)
    {
        requestedParameters = value;
    }

    /// <summary>
    /// The collection's Add replaces any entry with the same code, and the loop then drops the
    /// related entry with that code. For example, if "A" is related and is then added as requested,
    /// "A" remains only in the requested parameters.
    /// </summary>
    internal void AddRequestedParameters(IEnumerable<IParameter> parameters)
    {
        requestedParameters.Add(parameters);
        foreach (var p in parameters)
        {
            var pp = relatedParameters.Get(p.Id.Code);
            if (pp != null)
            {
                relatedParameters.Remove(pp);
            }
        }
    }

    /// <summary>
    /// Codes not present are skipped silently, and so is RemoveRelatedParameters below.
    /// </summary>
    internal void RemoveRequestedParameters(List<string> paramCodes)
    {
        foreach (string paramCode in paramCodes)
        {
            IParameter parameterToRemove = requestedParameters.Get(paramCode);
            if (parameterToRemove != null)
            {
                requestedParameters.Remove(parameterToRemove);
            }
        }
    }

    internal void RemoveRelatedParameters(List<string> paramCodes)
    {
        foreach (string paramCode in paramCodes)
        {
            IParameter parameterToRemove = relatedParameters.Get(paramCode);
            if (parameterToRemove != null)
            {
                relatedParameters.Remove(parameterToRemove);
            }
        }
    }

    /// <summary>
    /// Only requested parameters can be checked; a code found only among related parameters gives
    /// NotInContext. Paths containing '.', '[' or ':' throw before the lookup. A non-primitive
    /// record passes with OK. A primitive non-scalar record uses only its own IsValid. A scalar
    /// record must pass its own check and the bounds derived from relations. For example, with a
    /// record maximum of 100 and a relation Less = this code, Greater = "B" where B holds 80, the
    /// value 90 gives MaxValueExceeded.
    /// </summary>
    public bool IsValid(string paramPath, PrimitiveValue newValue, out ValidationResult result)
    {
        if (Scope == ParameterContextScope.Display)
        {
            throw new InvalidOperationException("This context does not support validation, it has Scope Display only!");
        }
        if (paramPath.Contains('.'))
        {
            throw new Exception("Parameter Paths not yet supported.");
        }
        if (paramPath.Contains('['))
        {
            throw new Exception("Parameter Paths with array index not yet supported.");
        }
        if (paramPath.Contains(':'))
        {
            throw new Exception("Parameter Paths with ':' not yet supported.");
        }
        IParameter parameter = requestedParameters.Get(paramPath);
        if (parameter == null)
        {
            result = ValidationResult.NotInContext;
            return false;
        }
        if (parameter.Value is not IPrimitiveRecord iPrimitiveRecord)
        {
            result = ValidationResult.OK;
            return true;
        }
        if (iPrimitiveRecord is not IScalarRecord iScalarRecord)
        {
            return iPrimitiveRecord.IsValid(newValue, out result);
        }
        if (!iScalarRecord.IsValid(newValue, out result))
        {
            return false;
        }
        // Bounds are computed only after the record's own check passes. The maximum is tested
        // first, so if relations push the minimum above the maximum, a value outside both reports
        // MaxValueExceeded.
        PrimitiveValue primitiveValue = GetMinValue(parameter);
        PrimitiveValue primitiveValue2 = GetMaxValue(parameter);
        if (MinMaxValidator.IsGreaterThanMax((double)newValue, (double)primitiveValue2))
        {
            result = ValidationResult.MaxValueExceeded;
            return false;
        }
        if (MinMaxValidator.IsLessThanMin((double)newValue, (double)primitiveValue))
        {
            result = ValidationResult.MinValueExceeded;
            return false;
        }
        result = ValidationResult.OK;
        return true;
    }

    /// <summary>
    /// A parameter with no condition is made visible. Otherwise the condition is parsed outside the
    /// try block, so a parse error reaches the caller, while an evaluation error is collected and
    /// hides the parameter. The returned list holds one entry per failed evaluation and is empty
    /// when none fail.
    /// </summary>
    public List<ParameterException> ApplyDisplayConditions()
    {
        List<ParameterException> exceptionsList = new List<ParameterException>();
        if (Scope != ParameterContextScope.Display && Scope != ParameterContextScope.Both)
        {
            throw new InvalidOperationException("This context only supports Validation!");
        }
        foreach (IParameter item in RequestedParameters)
        {
            if (string.IsNullOrEmpty(item.DisplayCondition))
            {
                item.GUIVisible = true;
                continue;
            }
            IExpression result = ExpressionParser.Parse(item.DisplayCondition);
            try
            {
                // A null result hides the parameter. A result that is not a bool makes the cast
                // throw, and that is caught below like any other evaluation failure.
                item.GUIVisible = (bool)(result.Evaluate(this, true) ?? false);
            }
            catch (Exception ex)
            {
                exceptionsList.Add(new ParameterException(item.Id, new DisplayConditionEvaluationException(relatedParameters, $"Failed to evaluate display condition. Reason: {ex.Message}", ex)));
                item.GUIVisible = false;
            }
        }
        return exceptionsList;
    }

    /// <summary>
    /// Starts from the record's MinValue and raises it to the value of each parameter that a
    /// relation places on the Less side of this code. Each bound is looked up in related parameters
    /// first, then in requested ones, and is converted to this parameter's unit. For example, with
    /// MinValue 0 and a relation Less = "B", Greater = this code where B is 5, the result is 5. A
    /// bound code found in neither collection throws.
    /// </summary>
    internal PrimitiveValue GetMinValue(IParameter param)
    {
        Relation[] paramRelations = relations.GetRelations(param.Id.Code);
        if (param.Value is not IScalarRecord iScalarRecord)
        {
            throw new Exception("Only supported for ElementType parameters");
        }
        List<string> minBoundaries = GetMinBoundaries(paramRelations, param.Id.Code);
        PrimitiveValue minValue = iScalarRecord.MinValue;
        foreach (string boundaryCode in minBoundaries)
        {
            IScalarRecord relatedRecord = relatedParameters.GetParameter(boundaryCode);
            // Passing a null record to UnitConvertIfNeeded gives null, which sends the lookup on
            // to the requested parameters.
            PrimitiveValue boundValue = UnitConvertIfNeeded(iScalarRecord, relatedRecord);
            if (boundValue == null)
            {
                IScalarRecord requestedRecord = requestedParameters.GetParameter(boundaryCode);
                boundValue = UnitConvertIfNeeded(iScalarRecord, requestedRecord);
            }
            if (boundValue != null)
            {
                minValue = Max(minValue, boundValue);
                continue;
            }
            throw new InvalidOperationException("Related parameter not found in context.");
        }
        return minValue;
    }

    /// <summary>
    /// Mirrors GetMinValue: starts from MaxValue and lowers it to the value of each parameter on
    /// the Greater side of a relation with this code.
    /// </summary>
    internal PrimitiveValue GetMaxValue(IParameter param)
    {
        Relation[] paramRelations = relations.GetRelations(param.Id.Code);
        if (param.Value is not IScalarRecord iScalarRecord)
        {
            throw new Exception("Only supported for simple scalar type parameters");
        }
        List<string> maxBoundaries = GetMaxBoundaries(paramRelations, param.Id.Code);
        PrimitiveValue maxValue = iScalarRecord.MaxValue;
        foreach (string boundaryCode in maxBoundaries)
        {
            IScalarRecord relatedRecord = relatedParameters.GetParameter(boundaryCode);
            PrimitiveValue boundValue = UnitConvertIfNeeded(iScalarRecord, relatedRecord);
            if (boundValue == null)
            {
                IScalarRecord requestedRecord = requestedParameters.GetParameter(boundaryCode);
                boundValue = UnitConvertIfNeeded(iScalarRecord, requestedRecord);
            }
            if (boundValue != null)
            {
                maxValue = Min(maxValue, boundValue);
                continue;
            }
            throw new InvalidOperationException("Related parameter not found in context.");
        }
        return maxValue;
    }

    /// <summary>
    /// Returns null if either record is missing, and the raw value when the units already match.
    /// Otherwise it converts other's value into mainParam's unit, using other's NumberOfDecimals.
    /// </summary>
    private static PrimitiveValue UnitConvertIfNeeded(IScalarRecord mainParam, IScalarRecord other)
    {
        if (mainParam == null || other == null)
        {
            return null;
        }
        if (mainParam.Unit.Equals(other.Unit))
        {
            return other.Value;
        }
        return new UnitConverter().Convert(other.Value, other.Unit, mainParam.Unit, other.NumberOfDecimals).Value;
    }

    /// <summary>
    /// A relation means the Less code's value is a lower bound for the Greater code. For relations
    /// {Less A, Greater X} and {Less X, Greater B}, code X gets [A] here and [B] from
    /// GetMaxBoundaries.
    /// </summary>
    internal List<string> GetMinBoundaries(Relation[] paramRelations, string code)
    {
        List<string> boundaryCodes = new List<string>();
        foreach (Relation relation in paramRelations)
        {
            if (relation.Greater == code)
            {
                boundaryCodes.Add(relation.Less);
            }
        }
        return boundaryCodes;
    }

    internal List<string> GetMaxBoundaries(Relation[] paramRelations, string code)
    {
        List<string> boundaryCodes = new List<string>();
        foreach (Relation relation in paramRelations)
        {
            if (relation.Less == code)
            {
                boundaryCodes.Add(relation.Greater);
            }
        }
        return boundaryCodes;
    }

    /// <summary>
    /// On a tie pv2 is returned; the comparison relies on PrimitiveValue's operators.
    /// </summary>
    private PrimitiveValue Max(PrimitiveValue pv1, PrimitiveValue pv2)
    {
        if (pv1 <= pv2)
        {
            return pv2;
        }
        return pv1;
    }

    private PrimitiveValue Min(PrimitiveValue pv1, PrimitiveValue pv2)
    {
        if (pv1 >= pv2)
        {
            return pv2;
        }
        return pv1;
    }

    /// <summary>
    /// Returns only the bounding codes, not their values, so no parameter has to be present in the
    /// context.
    /// </summary>
    public List<string> GetMinParameters(string code)
    {
        Relation[] paramRelations = relations.GetRelations(code);
        return GetMinBoundaries(paramRelations, code);
    }

    public List<string> GetMaxParameters(string code)
    {
        Relation[] paramRelations = relations.GetRelations(code);
        return GetMaxBoundaries(paramRelations, code);
    }

    /// <summary>
    /// The clone gets new collections, so adding or removing items in one context does not change
    /// the other, but the items themselves are reused as they are. contextType is copied directly,
    /// bypassing the set-once guard, so the clone keeps the same lock and reference.
    /// </summary>
    public object Clone()
    {
        return new ParameterContext(RelatedParameters.ToList(), RequestedParameters.ToList(), Relations.ToList())
        {
            contextType = contextType,
            vehicleRef = vehicleRef,
            nodeRef = nodeRef,
            Scope = Scope
        };
    }

    /// <summary>
    /// Expression evaluation against this context is read-only, so Add and SetValue always throw.
    /// </summary>
    void IEvaluationContext.Add(IContextVariable var)
    {
        throw new InvalidOperationException("Add is not supported by ParameterContext");
    }

    bool IEvaluationContext.SetValue(string variable, object value)
    {
        throw new InvalidOperationException("SetValue is not supported by ParameterContext");
    }

    /// <summary>
    /// A plain code that is missing throws. A primitive record returns its unwrapped value, using
    /// DefaultValue for native-unit scalar records instead of the current value. A plain code whose
    /// record is not primitive falls through to the final throw. For a path, a missing parameter
    /// returns null instead of throwing. The path is followed only when the record's kind matches a
    /// separator in it; otherwise it ends in one of the throws below.
    /// </summary>
    object IEvaluationContext.GetValue(string variable)
    {
        if (!variable.Contains('.') && !variable.Contains('[') && !variable.Contains(':'))
        {
            IParameter parameter = GetParameter(variable);
            if (parameter == null)
            {
                throw new ArgumentException($"Parameter '{variable}' not found!");
            }
            if (parameter.Value.IsPrimitive)
            {
                IPrimitiveRecord primitiveRecordValue = (IPrimitiveRecord)parameter.Value;
                INativeUnitScalarRecord nativeUnitScalarRecord = primitiveRecordValue as INativeUnitScalarRecord;
                return (nativeUnitScalarRecord != null ? nativeUnitScalarRecord.DefaultValue : primitiveRecordValue.Value).Value;
            }
        }
        else
        {
            // Only the first token is used as the code. For example "$S.a[2]:c" splits into "$S",
            // "a", "2", "c", and "$S" is then resolved with its '$' removed.
            string[] paths = variable.Split(new string[] { ".", "[", "]", ":" }, StringSplitOptions.RemoveEmptyEntries);
            if (paths.Length == 0)
            {
                return null;
            }
            string parameterCode = paths[0];
            IParameter parameter = GetParameter(parameterCode);
            if (parameter == null)
            {
                return null;
            }
            if (parameter.Value.IsStruct)
            {
                // The search runs on the full variable text, so "S.inner.x" passes "inner.x" on to
                // the struct walk.
                int index = variable.IndexOf(".");
                if (index >= 0)
                {
                    return GetStructMemberValue(parameter.Value, variable.Substring(index + 1), variable);
                }
            }
            if (parameter.Value.IsArray)
            {
                int index = variable.IndexOf("[");
                if (index >= 0)
                {
                    return GetArrayItemValue(parameter.Value, variable.Substring(index + 1), variable);
                }
            }
            if (parameter.Value.IsBitField)
            {
                int index = variable.IndexOf(":");
                if (index >= 0)
                {
                    return GetBitFieldMemberValue(parameter.Value, variable.Substring(index + 1), variable);
                }
            }
            // Reached when the record kind matches none of the separators present, for example
            // "A[0]" on a struct or "A.b" on a primitive.
            if (parameter.Value.IsPrimitive)
            {
                throw new ArgumentException($"Parameter '{parameterCode}' is not a Complex parameter, can't be referenced like '{variable}'!");
            }
            if (parameter.Value.IsBlob)
            {
                throw new ArgumentException($"Parameter '{parameterCode}' is a Blob parameter, not supported as Display Condition or Relation");
            }
        }
        throw new ArgumentException($"Display condition operand '{variable}' is not a Primitive record!");
    }

    /// <summary>
    /// Strips any leading '$' characters, then checks requested before related, so a requested
    /// parameter hides a related one with the same code.
    /// </summary>
    private IParameter GetParameter(string parameterCode)
    {
        parameterCode = parameterCode.TrimStart('$');
        return requestedParameters.Get(parameterCode) ?? relatedParameters.Get(parameterCode);
    }

    /// <summary>
    /// A name with no separator is looked up directly: a missing member gives null and a
    /// non-primitive member throws. Otherwise the path is cut at the earliest separator, that
    /// member is looked up, and the walk continues by the member's kind. For example "inner.x"
    /// looks up "inner" and recurses with "x".
    /// </summary>
    private object GetStructMemberValue(IValueRecord valueRecord, string remainingPath, string completePath)
    {
        if (!valueRecord.IsStruct)
        {
            return null;
        }
        if (valueRecord is IStructRecord structRecord)
        {
            if (remainingPath.StartsWith("."))
            {
                remainingPath = remainingPath.Trim('.');
            }
            int indexOfDot = remainingPath.IndexOf(".");
            int indexOfSquare = remainingPath.IndexOf("[");
            int indexOfColon = remainingPath.IndexOf(":");
            if (indexOfDot == -1 && indexOfSquare == -1 && indexOfColon == -1)
            {
                if (!structRecord.Members.TryGetValue(remainingPath, out var memberValueRecord))
                {
                    return null;
                }
                if (!memberValueRecord.ValueRecord.IsPrimitive)
                {
                    throw new ArgumentException($"Display condition operand '{completePath}' is not a Primitive record!");
                }
                if (!(memberValueRecord.ValueRecord is IPrimitiveRecord memberPrimitiveRecord))
                {
                    return null;
                }
                return memberPrimitiveRecord.Value.Value;
            }
            // At least one index is non-negative here, so the int.MaxValue default of GetMinIndex
            // cannot be used.
            int minimumIndex = GetMinIndex(new int[] { indexOfDot, indexOfSquare, indexOfColon });
            string startingPath = remainingPath.Substring(0, minimumIndex);
            if (!structRecord.Members.TryGetValue(startingPath, out var findingValueRecord))
            {
                return null;
            }
            if (findingValueRecord.ValueRecord.IsStruct)
            {
                return GetStructMemberValue(findingValueRecord.ValueRecord, remainingPath.Substring(indexOfDot + 1), completePath);
            }
            if (findingValueRecord.ValueRecord.IsArray)
            {
                return GetArrayItemValue(findingValueRecord.ValueRecord, remainingPath.Substring(indexOfSquare + 1), completePath);
            }
            if (findingValueRecord.ValueRecord.IsBitField)
            {
                return GetBitFieldMemberValue(findingValueRecord.ValueRecord, remainingPath.Substring(indexOfColon + 1), completePath);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the smallest non-negative entry, or int.MaxValue if all are negative; for [5, -1, 2]
    /// it returns 2.
    /// </summary>
    private int GetMinIndex(int[] indexes)
    {
        int result = int.MaxValue;
        foreach (int index in indexes)
        {
            if (index >= 0 && index < result)
            {
                result = index;
            }
        }
        return result;
    }

    /// <summary>
    /// remainingPath starts just after '[', for example "2]" or "2].x". A non-integer index gives
    /// null. For primitive elements the item's value is returned and any text after ']' is ignored.
    /// Otherwise an empty remainder throws, and the remainder, such as ".x", is passed on for the
    /// callee to trim.
    /// </summary>
    private object GetArrayItemValue(IValueRecord valueRecord, string remainingPath, string completePath)
    {
        if (!valueRecord.IsArray)
        {
            return null;
        }
        IArrayRecord arrayRecord = valueRecord as IArrayRecord;
        if (remainingPath.StartsWith("["))
        {
            remainingPath = remainingPath.Trim('[');
        }
        if (!int.TryParse(remainingPath.Substring(0, remainingPath.IndexOf(']')), out var arrayIndex))
        {
            return null;
        }
        if (arrayRecord.ElementType.IsPrimitive)
        {
            if (!(arrayRecord[arrayIndex] is IPrimitiveRecord primitiveRecord))
            {
                return null;
            }
            return primitiveRecord.Value.Value;
        }
        if (remainingPath.Substring(remainingPath.IndexOf(']') + 1) == "")
        {
            throw new ArgumentException($"Display condition operand '{completePath}' is not a Primitive record!");
        }
        if (arrayRecord.ElementType.IsArray)
        {
            return GetArrayItemValue(arrayRecord[arrayIndex], remainingPath.Substring(remainingPath.IndexOf(']') + 1), completePath);
        }
        if (arrayRecord.ElementType.IsStruct)
        {
            return GetStructMemberValue(arrayRecord[arrayIndex], remainingPath.Substring(remainingPath.IndexOf(']') + 1), completePath);
        }
        if (arrayRecord.ElementType.IsBitField)
        {
            return GetBitFieldMemberValue(arrayRecord[arrayIndex], remainingPath.Substring(remainingPath.IndexOf(']') + 1), completePath);
        }
        return null;
    }

    /// <summary>
    /// Strips leading ':' and returns the value of the enum record of the member named by the rest,
    /// for example "c" from ":c".
    /// </summary>
    private object GetBitFieldMemberValue(IValueRecord valueRecord, string remainingPath, string completePath)
    {
        if (!valueRecord.IsBitField)
        {
            return null;
        }
        if (valueRecord is not IBitFieldRecord bitFieldRecord)
        {
            return null;
        }
        if (remainingPath.StartsWith(":"))
        {
            remainingPath = remainingPath.Trim(':');
        }
        return bitFieldRecord.Members[remainingPath].EnumRecord.Value.Value;
    }
}
