namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    /// <summary>
    /// The chuff test counters record as the unit reports it.
    /// </summary>
    public class ChuffTestCounters : ByteData
    {
        public ChuffTestCounters(byte[] data)
            : base(data?.Length ?? 0, data!)
        {
        }
    }
}
