namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public enum FlashStatus : int
    {
        Slow = 0,

        Fast = 1,

        /// <summary>
        /// Off is 3, not 2; the value 2 has no name.
        /// </summary>
        Off = 3,
    }
}
