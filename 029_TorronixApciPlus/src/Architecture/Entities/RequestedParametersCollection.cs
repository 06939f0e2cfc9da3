/*
 * A list of parameters with lookup by code string. Get, Contains, GetValue and GetParameter all
 * use SingleOrDefault, so they throw if two entries share a code. The constructor copies the given
 * items without checking for duplicates. The internal Add keeps codes unique by replacing entries.
 * GetValue and GetParameter resolve a code to a scalar for use in relations.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Entities;

public class RequestedParametersCollection : List<IParameter>
{
    public RequestedParametersCollection(IEnumerable<IParameter> list) : base(list)
    {

    }

    /// <summary>
    /// Returns the unique Parameter with paramCode.
    /// </summary>
    /// <param name="code">Unique identifying parameter code.</param>
    /// <returns>Parameter or null.</returns>
    public IParameter Get(string code)
    {
        return this.SingleOrDefault(p => p.Id.Code == code);
    }

    /// <summary>
    /// Returns true if a Parameter with code is in the collection.
    /// </summary>
    /// <returns>True if code is in collection.</returns>
    public bool Contains(string code)
    {
        return this.SingleOrDefault(p => p.Id.Code == code) != null;
    }

    /// <summary>
    /// An incoming parameter whose code already exists replaces the old entry, which is removed and
    /// the new one appended at the end. For example, adding a new "A" to [A, B] gives [B, A].
    /// </summary>
    internal void Add(IEnumerable<IParameter> parameters)
    {
        foreach (var p in parameters)
        {
            if (Contains(p.Id.Code))
            {
                // replace
                Remove(Get(p.Id.Code));
            }
            Add(p);
        }
    }

    public override string ToString()
    {
        return ApiLogger.Format(this.Select(p => p.Id.Code));
    }

    /// <summary>
    /// Returns null for an unknown code and the current scalar value for a scalar record. Any other
    /// record type throws InvalidParameterRecordTypeInRelationException.
    /// </summary>
    public PrimitiveValue GetValue(string paramPath)
    {
        if (paramPath.Contains('.'))
        {
            throw new Exception("Parameter Paths not yet supported.");
        }

        IParameter param = this.SingleOrDefault(p => p.Id.Code == paramPath);
        IScalarRecord? scalarValue = param?.Value as IScalarRecord;
        if (scalarValue != null || param == null)
        {
            return scalarValue?.Value;
        }
        else
        {
            throw new InvalidParameterRecordTypeInRelationException(param);
        }
    }

    /// <summary>
    /// Follows the same rules as GetValue but returns the scalar record itself, so callers can read
    /// its unit and decimals as well as its value.
    /// </summary>
    internal IScalarRecord? GetParameter(string paramPath)
    {
        if (paramPath.Contains('.'))
        {
            throw new Exception("Parameter Paths not yet supported.");
        }

        IParameter param = this.SingleOrDefault(p => p.Id.Code == paramPath);
        if (param == null)
        {
            return null;
        }
        if (param.Value is not IScalarRecord scalarValue)
        {
            throw new InvalidParameterRecordTypeInRelationException(param);
        }
        return scalarValue;
    }
}
