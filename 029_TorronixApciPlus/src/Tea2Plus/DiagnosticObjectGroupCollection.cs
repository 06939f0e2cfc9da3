/*
 * Wraps a list of diagnostic object groups and offers lookup by index, by id and by type, plus
 * cloning and comma-joined text. The constructors copy the incoming sequence into a private list,
 * so later changes to that source do not reach the collection. Add appends. GetGroupsByType
 * returns a new collection that holds the same group objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class DiagnosticObjectGroupCollection : IEnumerable<DiagnosticObjectGroup>, IEnumerable, ICloneable
    {
        readonly List<DiagnosticObjectGroup> groups;

        public DiagnosticObjectGroupCollection(IEnumerable<DiagnosticObjectGroup> groups)
        {
            // A null sequence gives an empty collection instead of failing.
            this.groups = groups != null ? groups.ToList() : new List<DiagnosticObjectGroup>();
        }

        public DiagnosticObjectGroupCollection(params DiagnosticObjectGroup[] groups)
            : this((IEnumerable<DiagnosticObjectGroup>)groups)
        {}

        public int Count
        {
            get { return this.groups.Count; }
        }

        public DiagnosticObjectGroup Add(DiagnosticObjectGroup item)
        {
            this.groups.Add(item);
            return item;
        }

        public DiagnosticObjectGroup this[int index]
        {
            get { return this.groups[index]; }
        }

        public DiagnosticObjectGroup this[string id]
        {
            get
            {
                // Single throws InvalidOperationException when no group has this id, or when more
                // than one does, since Add accepts duplicate ids.
                return this.groups.Single(g => g.Id.Equals(id));
            }
        }

        public DiagnosticObjectGroupCollection GetGroupsByType(string type)
        {
            // Matches with string Equals, so the match is case-sensitive, and a group whose Type
            // is null throws here.
            return new DiagnosticObjectGroupCollection(this.groups.Where(g => g.Type.Equals(type)));
        }

        public IEnumerator<DiagnosticObjectGroup> GetEnumerator()
        {
            return this.groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public bool Contains(string groupId)
        {
            return this.groups.Any(g => g.Id == groupId);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Clones each group into a new collection, so the copy holds separate group objects rather
        /// than shared ones.
        /// </summary>
        public DiagnosticObjectGroupCollection Clone()
        {
            return new DiagnosticObjectGroupCollection(this.Select(x => x.Clone()).ToArray());
        }

        /// <summary>
        /// Joins the group ids with commas and no spaces, so groups A and B give "A,B". An empty
        /// collection gives an empty string.
        /// </summary>
        public override string ToString()
        {
            int count = 0;
            var strBuilder = new System.Text.StringBuilder();
            foreach (var group in this.groups)
            {
                if (count++ > 0)
                {
                    strBuilder.Append(',');
                }
                strBuilder.Append(group.ToString());
            }
            return strBuilder.ToString();
        }
    }
}
