/*
 * Holds a list of extended data records; the constructor keeps a reference to the list passed in,
 * not a copy.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ExtendedDatas : IExtendedDatas
    {
        public ExtendedDatas(List<ExtendedData> extendedDataList)
        {
            ExtendedDataList = extendedDataList;
        }

        public List<ExtendedData> ExtendedDataList { get; set; }
    }
}
