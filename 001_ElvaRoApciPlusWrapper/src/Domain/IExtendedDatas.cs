/*
 * Exposes extended data as a mutable List of the concrete ExtendedData type.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IExtendedDatas
    {
        List<ExtendedData> ExtendedDataList { get; }
    }
}
