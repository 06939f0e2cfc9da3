/*
 * State of one J1939 lamp: whether it is active, plus its flash status.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1939Lamp : IEquatable<IJ1939Lamp>
    {
        public bool IsActive { get; }

        public FlashStatus FlashStatus { get; }
    }
}
