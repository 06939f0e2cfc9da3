/*
 * Reports a vehicle-wide fault clear in three stages, first clear, reset and second clear, each
 * with its own error slot.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	public interface ITea2PlusVehicleFaultClearingResult : IFaultClearingResult
	{
		bool IsResponseOnFirstClear { get; }
		ApciPlusWrapperException ErrorOnFirstClear { get; }
		ApciPlusWrapperException ErrorOnReset { get; }
		bool IsResponseOnSecondClear { get; }
		ApciPlusWrapperException ErrorOnSecondClear { get; }
	}
}
