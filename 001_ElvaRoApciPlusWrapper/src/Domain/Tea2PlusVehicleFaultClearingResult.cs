using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Covers first clear, reset and second clear, each with its own error; the reset has no
    /// response flag.
    /// </summary>
    public class Tea2PlusVehicleFaultClearingResult : FaultClearingResult, ITea2PlusVehicleFaultClearingResult
    {
        public bool IsResponseOnFirstClear { get; set; }
        public ApciPlusWrapperException ErrorOnFirstClear { get; set; }
        public ApciPlusWrapperException ErrorOnReset { get; set; }
        public bool IsResponseOnSecondClear { get; set; }
        public ApciPlusWrapperException ErrorOnSecondClear { get; set; }
    }
}
