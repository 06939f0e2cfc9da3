/*
 * VIN as the raw message bytes, the text value and any retrieval exception.
 */
using System;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 VIN container.
	/// </summary>
	public interface IVehicleIdentificationNumber
	{
		byte[] MessageData { get; }
		string Value { get; }
		Exception Exception { get; }
	}
}
