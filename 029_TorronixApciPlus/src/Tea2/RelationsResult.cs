/*
 * Holds the outcome of a relations lookup: the codes asked for, the related codes found and the
 * relations between them.
 */
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2 {
    internal class RelationsResult : IRelationsResult {
        public IList<string> RequestedParameterCodes { get; set; }

        public IList<string> RelatedParameterCodes { get; set; }

        public IList<Relation> Relations { get; set; }

        /// <summary>
        /// Null arguments are replaced by empty lists, so readers can iterate each property without
        /// a null check unless a setter later assigns null.
        /// </summary>
        public RelationsResult(List<string> codes, List<string> list,
            List<Relation> relations) {
            RequestedParameterCodes = codes ?? new List<string>();
            RelatedParameterCodes   = list  ?? new List<string>();
            Relations               = relations ?? new List<Relation>();
        }
    }
}
