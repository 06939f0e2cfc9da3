/*
 * Keeps a list of Relation pairs and finds those that touch a parameter code on either side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Entities
{
    public class RelationCollection : List<Relation>
    {
        public RelationCollection(IEnumerable<Relation> list) : base(list)
        {
        }

        public Relation[] GetRelations(string parameterCode)
        {
            return (from r in this where ((r.Greater == parameterCode) || (r.Less == parameterCode)) select r).ToArray();
        }

		internal void Add(IEnumerable<Relation> relations)
		{
			foreach (Relation relation in relations)
			{
				// Contains relies on Relation.Equals, which compares Less and Greater, so a pair
				// already present is skipped; duplicates within the input are skipped too.
				if (!this.Contains(relation))
					base.Add(relation);
			}
		}
		
		public override string ToString()
		{
            return Utilities.ApiLogger.Format(this.Select(r => (r.ToString())));
		}
	}
}
