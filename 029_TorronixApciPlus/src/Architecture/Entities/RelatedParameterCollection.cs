using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// Class for a collection of parameters.
    /// </summary>
    public class RelatedParameterCollection : List<IParameter>
    {
        /// <summary>
        /// Create a new ParameterCollection based on a list of parameters.
        /// </summary>
        /// <param name="list">List of parameters.</param>
        public RelatedParameterCollection(IEnumerable<IParameter> list) : base(list)
        {
        }

        /// <summary>
        /// Adds a list of parameters to this ParameterCollection.
        /// If a parameter with the same paramId was already registered only the PrimitiveValue will be updated.
        /// </summary>
        /// <param name="parameters">A list of parameters to add.</param>
        internal void Add(IEnumerable<IParameter> parameters)
        {
			// Existing entries are matched by code and keep their own object. Only the value is
			// refreshed.
			foreach (IParameter param in parameters)
            {
                // See if the parameter was already registered
                
                if (Contains(param.Id.Code))
                {
                    // A repeated code with a non-primitive value is dropped, and the existing
                    // entry is left as it was.
                    if (param.Value.IsPrimitive)
                    {
                        Get(param.Id.Code).PrimitiveValue = param.PrimitiveValue;
                    }
                }
                else
                {
                    // else add a new parameter
                    Add(param);
                }
            }
        }
        
        /// <summary>
        /// Gets a Parameter which is identified by its code.
        /// </summary>
        /// <param name="code">The code of the parameter.</param>
        /// <returns>The parameter with this code, or null if there is none.</returns>
        public IParameter Get(string code)
        {
            // SingleOrDefault throws InvalidOperationException if two entries share the code. The
            // constructor does not check for duplicates.
            return this.SingleOrDefault(p => p.Id.Code == code);
        }

        /// <summary>
        /// Checks if the parameter list contains a parameter identified by its code.
        /// </summary>
        /// <param name="code">The code of the parameter.</param>
        /// <returns>True if a parameter with this code is in the list, otherwise false.</returns>
        public bool Contains(string code)
        {
            return this.SingleOrDefault(p => p.Id.Code == code) != null;
		}

		public override string ToString()
		{
            return Utilities.ApiLogger.Format(this.Select(p => p.Id.Code));
		}

        /// <summary>
        /// Returns null for an unknown code. Throws when the parameter's value is not a scalar
        /// record, or when the path contains a dot.
        /// </summary>
        public Architecture.ValueRecord.PrimitiveValue GetValue(string paramPath)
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

            ValueRecord.IScalarRecord scalar = param.Value as ValueRecord.IScalarRecord;
            if (scalar == null)
            {
                throw new Error.InvalidParameterRecordTypeInRelationException(param);
            }
            return scalar.Value;
        }

        /// <summary>
        /// Same lookup as GetValue, but returns the scalar record itself rather than its value.
        /// </summary>
        internal ValueRecord.IScalarRecord GetParameter(string paramPath)
        {
            if (paramPath.Contains('.'))
            {
                throw new Exception("Parameter Paths not yet supported.");
            }

            IParameter? param = this.SingleOrDefault(p => p.Id.Code == paramPath);
            if (param == null)
            {
                return null;
            }

            ValueRecord.IScalarRecord? scalar = param.Value as ValueRecord.IScalarRecord;
            if (scalar == null)
            {
                throw new Error.InvalidParameterRecordTypeInRelationException(param);
            }
            return scalar;
        }
    }
}
