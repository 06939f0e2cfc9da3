/*
 * A parameter-free filter holding a list of test code strings. It can be cloned into an
 * independent copy, and it prints itself as its type name followed by the codes.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest
{
	public class TestCodeFilter : ITestFilter
	{
		public List<string> OvtCodes { get; } = [];

		public TestCodeFilter()
		{
		}

		public TestCodeFilter(IEnumerable<string> codes)
		{
			this.OvtCodes.AddRange(codes);
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public TestCodeFilter Clone()
		{
			// The constructor's AddRange fills a new list, so adding to or removing from the
			// clone's codes leaves this instance unchanged.
			return new TestCodeFilter(this.OvtCodes);
		}

		public override string ToString()
		{
			var codes = new FormattedArray<string>("{0}", ",", this.OvtCodes.ToArray());
			return $"{this.GetType().Name}({codes})";
		}
	}
}
