using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a physical dimension.
    /// </summary>
    /// <seealso cref="ProdCom.ApciPlusWrapper.Domain.IPhysicalDimension" />
    [ExcludeFromCodeCoverage]
    public class PhysicalDimension : IPhysicalDimension
    {
        /// <inheritdoc />
        public string Caption { get; set; }

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public bool IsApcidbQuantity { get; set; }
    }
}
