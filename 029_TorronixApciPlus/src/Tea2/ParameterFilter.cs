using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Poller parameter filters.
    /// Functionality is additive
    /// </summary>
    public class ParameterFilter : ITea2ParameterFilter, ICloneable
    {
        /// <summary>
        /// Every list starts out empty rather than null. A constructor that leaves a field unset
        /// therefore has an empty list, while passing null stores null.
        /// </summary>
        private List<MidMswDst1Tuple> msws = new List<MidMswDst1Tuple>();
        private List<String> parameterCodes = new List<string>();
        private List<byte> levels = new List<byte>();
        private List<int> inclusiveFilterIds = new List<int>();
        private List<int> exclusiveFilterIds = new List<int>();

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        public ParameterFilter()
        {
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws)
        {
            Msws = msws;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="parameterCodes">The list of parameterCodes to filter on or null.</param>
        public ParameterFilter(List<String> parameterCodes)
        {
            ParameterCodes = parameterCodes;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="parameterCodes">The list of parameterCodes to filter on or null.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws, List<String> parameterCodes)
        {
            Msws = msws;
            ParameterCodes = parameterCodes;
        }


        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="levels">The list of levels to filter on or null.</param>
        public ParameterFilter(List<byte> levels)
        {
            Levels = levels;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="levels">The list of levels to filter on or null.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws, List<byte> levels)
        {
            Msws = msws;
            Levels = levels;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="value">value to filter on</param>
        /// <param name="groupOrProductId">To define weather the supplied value is a group of productId</param>
        public ParameterFilter(int value, GroupOrProductId groupOrProductId)
        {
            // Any value other than GroupId is taken as a product id.
            if (groupOrProductId == GroupOrProductId.Group)
            {
                Group = value;
            }
            else
            {
                ProductId = value;
            }
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="group">The group to filter on or null.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws, int group)
        {
            Msws = msws;
            Group = group;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="levels">The list of levels to filter on or null.</param>
        /// <param name="group">The group to filter on or null.</param>
        public ParameterFilter(List<byte> levels, int group)
        {
            Levels = levels;
            Group = group;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="levels">The list of levels to filter on or null.</param>
        /// <param name="group">The group to filter on or null.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws, List<byte> levels, int group)
        {
            Msws = msws;
            Levels = levels;
            Group = group;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="inclusiveFilterIds">The d filters to include or null.</param>
        /// <param name="exclusiveFilterIds">The d filters to exclude or null.</param>
        public ParameterFilter(List<int> inclusiveFilterIds, List<int> exclusiveFilterIds)
        {
            InclusiveFilterIds = inclusiveFilterIds;
            ExclusiveFilterIds = exclusiveFilterIds;
        }

        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="levels">The list of levels to filter on or null.</param>
        /// <param name="group">The group to filter on or null.</param>
        /// <param name="inclusiveFilterIds">The d filters to include or null.</param>
        /// <param name="exclusiveFilterIds">The d filters to exclude or null.</param>
        /// <param name="productId">productId to be included in request.</param>
        public ParameterFilter(List<MidMswDst1Tuple> msws, List<byte> levels, int group, List<int> inclusiveFilterIds, List<int> exclusiveFilterIds, int productId)
        {
            Msws = msws;
            Levels = levels;
            Group = group;
            InclusiveFilterIds = inclusiveFilterIds;
            ExclusiveFilterIds = exclusiveFilterIds;
            ProductId = productId;
        }


        /// <summary>Creates a new instance of ParameterFilter class.</summary>
        /// <param name="msws">The list of msws to filter on or null.</param>
        /// <param name="parameterCodes">The list of parameterCodes to filter on or null.</param>
        /// <param name="levels">The list of levels to filter on or null.</param>
        /// <param name="group">The group to filter on or null.</param>
        /// <param name="inclusiveFilterIds">The d filters to include or null.</param>
        /// <param name="exclusiveFilterIds">The d filters to exclude or null.</param>
        /// <param name="productId">productId to be included in request.</param>
        private ParameterFilter(List<MidMswDst1Tuple> msws, List<string> parameterCodes, List<byte> levels,
            int? group, List<int> inclusiveFilterIds, List<int> exclusiveFilterIds, int? productId)
        {
            Msws = msws;
            ParameterCodes = parameterCodes;
            Levels = levels;
            Group = group;
            InclusiveFilterIds = inclusiveFilterIds;
            ExclusiveFilterIds = exclusiveFilterIds;
            ProductId = productId;
        }

        /// <summary>Gets the list of msws to filter on or null.</summary>
        public List<MidMswDst1Tuple> Msws
        {
            get { return msws; }
            private set
            {
                // The list is copied, so later changes to the caller's list do not alter the
                // filter. The same copying is done in every list setter below.
                msws = value == null ? null : value.ToList();
            }
        }

        /// <summary>Gets the list of paramaterCodes to filter on or null.</summary>
        public List<string> ParameterCodes
        {
            get { return parameterCodes; }
            private set
            {
                parameterCodes = value == null ? null : value.ToList();
            }
        }
        /// <summary>Gets the list of consistencylevels to filter on or null.</summary>
        public List<byte> Levels
        {
            get { return levels; }
            private set
            {
                levels = value == null ? null : value.ToList();
            }
        }

        /// <summary>Gets the group to filter on or null.</summary>
        public int? Group { get; }

        /// <summary>Gets the d filter ids to include or null.</summary>
        public List<int> InclusiveFilterIds
        {
            get { return inclusiveFilterIds; }
            private set
            {
                inclusiveFilterIds = value == null ? null : value.ToList();
            }
        }

        /// <summary>Gets the d filter ids to exclude or null.</summary>
        public List<int> ExclusiveFilterIds
        {
            get { return exclusiveFilterIds; }
            private set
            {
                exclusiveFilterIds = value == null ? null : value.ToList();
            }
        }

        /// <summary>Gets the productId to be included in the request.</summary>
        public int? ProductId { get; }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        /// <summary>Creates a new instance containing the same value as this one.</summary>
        /// <returns>A <see cref="ParameterFilter"/>.</returns>
        public ParameterFilter Clone()
        {
            // Clone goes through the property setters, so each list is copied and a null stays
            // null.
            return new ParameterFilter(
                msws,
                parameterCodes,
                levels,
                Group,
                inclusiveFilterIds,
                exclusiveFilterIds,
                ProductId);
        }

        /// <summary>
        /// Output looks like "ParameterFilter([Msws:(1,A)][Levels:2,3][Group:5])". Sections that
        /// are null or empty are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            AddMsws(builder);
            AddParameterCodes(builder);
            AddLevels(builder);
            AddSingel("Group", Group, builder);
            AddFilterIds("InclusiveDFilterIds", InclusiveFilterIds, builder);
            AddFilterIds("ExclusiveDFilterIds", ExclusiveFilterIds, builder);
            AddSingel("ProductId", ProductId, builder);
            return String.Format("{0}({1})", GetType().Name, builder);
        }

        /// <summary>
        /// A section is written only when the value is non-null.
        /// </summary>
        private void AddSingel(string text, int? type, StringBuilder builder)
        {
            if (type != null)
            {
                builder.Append(String.Format("[{0}:{1}]", text, type));
            }
        }

        private void AddFilterIds(string text, List<int> filterIds, StringBuilder builder)
        {
            if (filterIds != null && filterIds.Count > 0)
            {
                builder.Append(String.Format("[{0}:", text));

                bool isFirst = true;
                foreach (int filterId in filterIds)
                {
                    isFirst = AddCommaIfNeeded(builder, isFirst);
                    builder.Append(filterId);
                }

                builder.Append(']');
            }
        }

        private void AddLevels(StringBuilder builder)
        {
            if (Levels != null && Levels.Count > 0)
            {
                builder.Append("[Levels:");

                bool isFirst = true;
                foreach (byte level in Levels)
                {
                    isFirst = AddCommaIfNeeded(builder, isFirst);
                    builder.Append(level);
                }

                builder.Append(']');
            }
        }

        private void AddParameterCodes(StringBuilder builder)
        {
            if (ParameterCodes != null && ParameterCodes.Count > 0)
            {
                builder.Append("[ParameterCodes:");

                bool isFirst = true;
                foreach (string parameterCode in ParameterCodes)
                {
                    isFirst = AddCommaIfNeeded(builder, isFirst);
                    builder.Append(parameterCode);
                }

                builder.Append(']');
            }
        }

        private void AddMsws(StringBuilder builder)
        {
            if (Msws != null && Msws.Count > 0)
            {
                builder.Append("[Msws:");

                bool isFirst = true;
                foreach (MidMswDst1Tuple msw in Msws)
                {
                    isFirst = AddCommaIfNeeded(builder, isFirst);
                    builder.Append(String.Format("({0})", msw));
                }

                builder.Append(']');
            }
        }

        /// <summary>
        /// Returns false once the first item is seen. The caller feeds the result back in, so a
        /// comma goes before every item except the first.
        /// </summary>
        private static bool AddCommaIfNeeded(StringBuilder builder, bool isFirst)
        {
            if (isFirst)
            {
                isFirst = false;
            }
            else
            {
                builder.Append(',');
            }

            return isFirst;
        }
    }
}
