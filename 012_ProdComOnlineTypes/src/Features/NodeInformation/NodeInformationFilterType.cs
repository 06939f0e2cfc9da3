/*
 * Bit flags that select node information categories and can be combined with |, so Unit | Enum
 * gives 3.
 */
using System;

namespace ProdComOnline.Types.Features.NodeInformation
{
    [Flags]
    public enum NodeInformationFilterType
    {
        /// <summary>
        /// MainSoftware is zero and sets no bit, so HasFlag(MainSoftware) is true for every value.
        /// </summary>
        MainSoftware = 0,
        Unit = 1 << 0,
        Enum = 1 << 1,
        Formula = 1 << 2,
        Assembly = 1 << 3,
        Hardware = 1 << 4,
        ParameterBinding = 1 << 5,
        ParameterMetadata = 1 << 6,
        ParameterRelation = 1 << 7,
        SecurityData = 1 << 8,
        RoutineBinding = 1 << 9,
        RoutineMetadata = 1 << 10,
        Pid = 1 << 11,
        Ppid = 1 << 12
    }
}
