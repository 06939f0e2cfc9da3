/*
 * Base for result objects that keep a dictionary of keyed results next to a list of errors of a
 * type the caller chooses. Both constructors leave the two collections non-null, but the public
 * setters and ClearErrors can replace either collection later. The same errors are offered typed
 * through Errors and as Exception objects through the ICanHaveErrors interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Utilities;

public abstract class GenericResultsDictionaryWithErrors
    <TKey, TValue, TExceptionType> : ICanHaveErrors
{
    protected Dictionary<TKey, TValue> results;
    protected IList<TExceptionType> errors;
    protected GenericResultsDictionaryWithErrors()
    {
        results = new Dictionary<TKey, TValue>();
        errors = new List<TExceptionType>();
    }
    protected GenericResultsDictionaryWithErrors(
        Dictionary<TKey, TValue> results,
        IList<TExceptionType> errors)
    {
        this.results = results;
        this.errors = errors;
        if (results == null)
            this.results = new Dictionary<TKey, TValue>();
        if (errors == null)
            this.errors = new List<TExceptionType>();
    }
    /// <summary>
    /// Copies the errors into a new read-only list of Exception. Each element is cast, so an error
    /// that is not an Exception throws InvalidCastException here.
    /// </summary>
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
    public IList<TExceptionType> Errors
    {
        get { return errors; }
        set { errors = value; }
    }
    public Dictionary<TKey, TValue> Results
    {
        get { return results; }
        set { results = value; }
    }
    /// <summary>
    /// Replaces the list instead of emptying it, so a list read earlier from Errors keeps its old
    /// entries.
    /// </summary>
    public void ClearErrors()
    {
        errors = new List<TExceptionType>();
    }
    public override bool Equals(object obj)
    {
        return this.Equals(
            obj as GenericResultsDictionaryWithErrors<TKey, TValue, TExceptionType>);
    }
    public bool Equals(
        GenericResultsDictionaryWithErrors<TKey, TValue, TExceptionType> other)
    {
        if (other == null)
            return false;
        // Compares both collections element by element in enumeration order, with the results
        // compared as key/value pairs.
        return results.SequenceEqual(other.results)
            &&
            errors.SequenceEqual(other.errors);
    }
    public override int GetHashCode()
    {
        return results.GetHashCode() + errors.GetHashCode();
    }
}
