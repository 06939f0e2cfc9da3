namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A simple class to use as argument between different threads
    /// </summary>
    public class MidProductIdCaptionArgument
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="mid">The target address for the ECU</param>
        /// <param name="productId">The product id to reflash if found</param>
        public MidProductIdCaptionArgument(byte mid, int productId)
        {
            MidNumber = mid;
            ProductId = productId;
        }

        /// <summary>
        /// Read only, the target address for the ECU
        /// </summary>
        public byte MidNumber { get; }

        /// <summary>
        /// Read only, the product id to reflash if found
        /// </summary>
        public int ProductId { get; }

        /// <summary>
        /// Part of a unique hash tool for catching dublicate command attempts
        /// </summary>
        /// <returns>A unique hash key for this trip in the logic</returns>
        public override int GetHashCode()
        {
            // XOR means swapped values, e.g. mid 5 with product 3 and mid 3 with product 5,
            // collide; Equals still separates them.
            return MidNumber.GetHashCode() ^ ProductId.GetHashCode();
        }

        /// <summary>
        /// Part of a unique hash tool for catching dublicate command attempts
        /// </summary>
        /// <returns>True if both the target address and the product id are equal</returns>
        public override bool Equals(object obj)
        {
            var other = obj as MidProductIdCaptionArgument;
            if (other == null)
            {
                return false;
            }

            return MidNumber.Equals(other.MidNumber) && ProductId.Equals(other.ProductId);
        }
    }
}
