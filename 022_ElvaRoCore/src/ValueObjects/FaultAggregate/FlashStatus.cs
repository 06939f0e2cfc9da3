namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public enum FlashStatus : int
    {
        Slow = 0,

        Fast = 1,

        /// <summary>
        /// No known flash status.
        /// </summary>
        Unknown = 2,

        /// <summary>
        /// Off is 3, not 2.
        /// </summary>
        Off = 3,
    }
}
