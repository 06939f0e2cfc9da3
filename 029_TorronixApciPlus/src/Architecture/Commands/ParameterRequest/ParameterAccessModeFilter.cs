/*
 * A parameter filter holding a list of access modes. It can be cloned into an independent copy and
 * prints as its type name followed by the modes, separated by commas.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
	public class ParameterAccessModeFilter : ITea2PlusParameterFilter
	{
		public List<AccessModeType> ParameterAccessModes { get; } = [];

		public ParameterAccessModeFilter()
		{
		}

		public ParameterAccessModeFilter(IEnumerable<AccessModeType> accessModes)
		{
			this.ParameterAccessModes.AddRange(accessModes);
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public ParameterAccessModeFilter Clone()
		{
			// The constructor copies the modes into a fresh list, so the clone's list can change
			// without affecting this one.
			return new ParameterAccessModeFilter(this.ParameterAccessModes);
		}

		public override string ToString()
		{
			int cnt = 0;
			StringBuilder sb = new StringBuilder();
			foreach (var item in this.ParameterAccessModes)
			{
				// Puts a comma before every item except the first. Two modes whose ToString texts
				// are A and B print as ParameterAccessModeFilter(A,B), and an empty list prints
				// ParameterAccessModeFilter().
				if (cnt++ > 0)
					sb.Append(',');
				sb.Append(item.ToString());
			}
			return $"{this.GetType().Name}({sb})";
		}
	}
}
