/*
 * Base for caption lookup results, pairing a caption dictionary with the errors collected for it.
 * The list and dictionary passed in are stored by reference, not copied, so later changes on
 * either side show through. Errors gives a read-only view of that same list, and ClearErrors
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public abstract class CaptionResultsBase<key, result> : ICanHaveErrors
    {
        private readonly List<Exception> errors;
        protected readonly Dictionary<key, result> captions;

        public CaptionResultsBase(List<Exception> errors, Dictionary<key, result> captions)
        {
            this.errors = errors;
            this.captions = captions;
        }
        public abstract IDictionary<key, result> Captions { get; }

        public ReadOnlyCollection<Exception> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        public void ClearErrors() { errors.Clear(); }
    }
}
