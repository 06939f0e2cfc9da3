/*
 * Passes a byte only when it appears in the Mids list, as an exact value test without masking; an
 * empty list passes nothing. Mids can be changed after construction.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication
{
    public class SaeJ1587MidFilter : IMessageFilter
    {
        public SaeJ1587MidFilter()
        {
            Mids = new List<byte>();
        }

        public SaeJ1587MidFilter(byte mid)
        {
            Mids = new List<byte>();
            Mids.Add(mid);
        }

        public SaeJ1587MidFilter(IEnumerable<byte> mids)
        {
            Mids = new List<byte>(mids);
        }

        public List<byte> Mids
        { get; }

        public bool Pass(byte other)
        {
            return Mids.Contains(other);
        }

        public void Apply(IMessageFilterApplicator applicator)
        {
            applicator.ApplyFilter(this);
        }
    }
}
