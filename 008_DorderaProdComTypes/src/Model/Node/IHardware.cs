/*
 * Hardware component described by an integer part number and a string serial number.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IHardware : IEquatable<IHardware>
    {
        public int PartNumber { get; }

        public string SerialNumber { get; }
    }
}
