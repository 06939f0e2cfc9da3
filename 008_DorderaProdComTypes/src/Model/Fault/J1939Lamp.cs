namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the state of one J1939 lamp.
    /// </summary>
    public class J1939Lamp : ValueObjectBase<J1939Lamp, IJ1939Lamp>, IJ1939Lamp
    {
        /// <summary>
        ///     <inheritdoc cref="IJ1939Lamp.IsActive" />
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IJ1939Lamp.FlashStatus" />
        /// </summary>
        public FlashStatus FlashStatus { get; set; }
    }
}
