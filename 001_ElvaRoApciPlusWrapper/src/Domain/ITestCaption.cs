/*
 * Display texts for a test: caption, description and per-ECU execution status captions keyed by
 * status byte.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// OVT Caption.
	/// </summary>
	public interface ITestCaption
	{
		string TestCode { get; }
		ITextPropertyValue Caption { get; }
		ITextPropertyValue Description { get; }
		IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusCaptions { get; }
	}
}
