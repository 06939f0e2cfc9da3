/*
 * A parameter filter holding a list of parameter code strings. It can be cloned into an
 * independent copy and prints as its type name followed by the codes.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
	public class ParameterCodeFilter : ITea2PlusParameterFilter
	{
		public List<string> ParameterCodes { get; } = [];

		public ParameterCodeFilter()
		{
		}

		public ParameterCodeFilter(IEnumerable<string> codes)
		{
			this.ParameterCodes.AddRange(codes);
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public ParameterCodeFilter Clone()
		{
			// The constructor copies the codes into a new list, so edits to the clone's list do
			// not reach this instance.
			return new ParameterCodeFilter(this.ParameterCodes);
		}

		public override string ToString()
		{
			var codes = new FormattedArray<string>("{0}", ",", this.ParameterCodes.ToArray());
			return $"{this.GetType().Name}({codes})";
		}
	}
}
