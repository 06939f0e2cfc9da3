using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Tea2v3 Hardware components.
	/// </summary>
    public interface ITea2PlusHardwareComponents : IHardwareComponents
    {
        /// <summary>
        /// Manufacturer of the hardware.
        /// </summary>
        string Make { get; }

        /// <summary>
        /// List of hardware components.
        /// </summary>
        IReadOnlyList<IHardwareComponent> Components { get; }
    }
}
