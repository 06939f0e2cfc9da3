using System;

namespace Dordera.ProdCom.Types.Model.Routine
{
    /// <summary>
    /// J1587 routine, set by a command type.
    /// </summary>
    public interface IJ1587RoutineSpecification: IRoutineSpecification, IEquatable<IJ1587RoutineSpecification>
    {
        /// <summary>
        /// The command to send.
        /// </summary>
        public PcmdType Pcmd { get; }
        
        /// <summary>
        /// When true, the routine runs until told to stop.
        /// </summary>
        public bool RequiresManualStop { get; }
    }

    /// <summary>
    /// Stored as byte, so every value must fit in 0-255.
    /// </summary>
    public enum PcmdType : byte
    {
        // Suggested values from SAE J1587 Appendix C

        GetTestResult = 44,  // 0x2C
        GetStatusInput = 45,  // 0x2D
        ControlOutput = 46,  // 0x2E
        ExecuteTest = 47,  // 0x2F
        ExchangeData = 48,  // 0x30
        /// <summary>
        /// Not next to the others; 101 is 0x65.
        /// </summary>
        ResetData = 101  // 0x65
    }
}
