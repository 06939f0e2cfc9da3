/*
 * Adds a list of errors to a GenericResults list of results. The errors are offered typed and
 * read-only through Errors, and as Exception objects through ICanHaveErrors. Equality compares the
 * inherited list and the errors, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Utilities;

public abstract class GenericResultsWithErrors<TResultType, TExceptionType>
    : GenericResults<TResultType>, ICanHaveErrors
{
    protected List<TExceptionType> errors;
    protected GenericResultsWithErrors(IList<TResultType> results)
        : base(results)
    {
        errors = new List<TExceptionType>();
    }
    protected GenericResultsWithErrors(
        IList<TResultType> results,
        List<TExceptionType> errors)
        : base(results)
    {
        this.errors = errors;
        if (errors == null)
            this.errors = new List<TExceptionType>();
    }
    global::System.Collections.ObjectModel.ReadOnlyCollection<Exception> ICanHaveErrors.Errors
    {
        get
        {
            return errors
                .Cast<Exception>()
                .ToList()
                .AsReadOnly();
        }
    }
    /// <summary>
    /// Wraps the live list, so errors added through the field show up in it. After ClearErrors
    /// swaps in a new list, a wrapper taken earlier still shows the old errors.
    /// </summary>
    public global::System.Collections.ObjectModel.ReadOnlyCollection<TExceptionType> Errors
    {
        get
        {
            return errors.AsReadOnly();
        }
    }
    public void ClearErrors()
    {
        errors = new List<TExceptionType>();
    }
    public override bool Equals(object obj)
    {
        return this.Equals(
            obj as GenericResultsWithErrors<TResultType, TExceptionType>);
    }
    public bool Equals(
        GenericResultsWithErrors<TResultType, TExceptionType> other)
    {
        if (other == null)
            return false;
        return list.SequenceEqual(other.list)
            &&
            errors.SequenceEqual(other.errors);
    }

    /// <summary>
    /// Returns only the result count. Instances that are Equal have equal lists and so equal
    /// counts, which keeps hashing consistent with equality.
    /// </summary>
    public override int GetHashCode()
    {
        return list.Count;
    }
}
