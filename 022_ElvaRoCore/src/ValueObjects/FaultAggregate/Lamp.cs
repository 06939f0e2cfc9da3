namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a lamp information
    /// </summary>
    /// <seealso cref="ILamp" />
    internal abstract class Lamp : ILamp, IEquatable<Lamp>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Lamp"/> class.
        /// </summary>
        protected Lamp()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lamp"/> class.
        /// </summary>
        /// <param name="active"></param>
        /// <param name="flashStatus"></param>
        protected Lamp(bool active, FlashStatus flashStatus)
        {
            IsActive = active;
            FlashStatus = flashStatus;
        }

        /// <summary>
        /// Determines whether the lamp is <c>ON</c> or <c>OFF</c>.
        /// </summary>
        public bool IsActive { get; protected set; }

        /// <summary>
        /// Gets the flash status.
        /// </summary>
        public FlashStatus FlashStatus { get; protected set; }
        /// <summary>
        /// This maps a 2-bit flash field. 0 gives Slow, 1 gives Fast and 3 gives Off. The value 2
        /// and any other input fall back to Slow, not Off.
        /// </summary>
        protected FlashStatus GetFlashStatus(int flashStatus)
        {
            return flashStatus switch
            {
                0 => FlashStatus.Slow,
                1 => FlashStatus.Fast,
                3 => FlashStatus.Off,
                _ => FlashStatus.Slow,
            };
        }

        public bool Equals(ILamp other)
        {
            return Equals(other as Lamp);
        }

        public override bool Equals(object other)
        {
            return Equals(other as Lamp);
        }

        /// <summary>
        /// Two lamps are equal when their hash codes match. The hash code depends only on IsActive
        /// and FlashStatus, so the lamp subtype is ignored: an active slow StopLamp equals an
        /// active slow WarningLamp.
        /// </summary>
        public bool Equals(Lamp other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return GetHashCode() == other.GetHashCode();
        }

        public override int GetHashCode()
        {
            // true.GetHashCode() is 1 and false gives 0, so the active flag adds 397 or 0. The
            // flash enum value is then XORed in. Any change here also changes Equals, which
            // compares these hashes.
            return (IsActive.GetHashCode() * 397) ^ (int)FlashStatus;
        }

        public override string ToString()
        {
            var active = IsActive ? "On" : "Off";
            var flashStatus = Enum.GetName(typeof(FlashStatus), FlashStatus);

            return $"Active '{active}', Flash: '{flashStatus}'.";
        }
    }
}
