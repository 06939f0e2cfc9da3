using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    // Short term adjustment is a T2+ Rario protocol feature (MID 144 SID 46, as per SAE J1587 37)
    [Flags]
    public enum ControlAction
    {
        /// <summary>
        /// Zero here, so testing with HasFlag(ReturnControlToNode) is always true.
        /// </summary>
        ReturnControlToNode = 0,
        ResetToDefault = 0x01,
        FreezeCurrentState = 0x02,
        /// <summary>
        /// Value 3 is bits 1 and 2 together, so HasFlag(ResetToDefault) is also true for it.
        /// </summary>
        ShortTermAdjustment = 0x03
    }
}
