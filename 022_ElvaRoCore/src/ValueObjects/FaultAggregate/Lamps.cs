using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a all lamps for a fault.
    /// </summary>
    /// <seealso cref="ValueObjectBase" />
    public class Lamps : ValueObjectBase<Lamps, ILamps>, ILamps
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Lamps"/> class.
        /// </summary>
        public Lamps()
        {
            // The parameterless constructor sets all four lamps to inactive with flash Off, so no
            // property is ever left null.
            MalfunctionIndicatorLamp = new MalfunctionIndicatorLamp(false, FlashStatus.Off);
            RedStopLamp = new StopLamp(false, FlashStatus.Off);
            AmberWarningLamp = new WarningLamp(false, FlashStatus.Off);
            ProtectLamp = new ProtectLamp(false, FlashStatus.Off);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lamps"/> class.
        /// </summary>
        /// <param name="malfunctionIndicatorLamp">The malfunction indicator lamp.</param>
        /// <param name="amberWarningLamp">The amber warning lamp.</param>
        /// <param name="redStopLamp">The red stop lamp.</param>
        /// <param name="protectLamp">The protect lamp.</param>
        public Lamps(ILamp malfunctionIndicatorLamp, ILamp amberWarningLamp, ILamp redStopLamp, ILamp protectLamp)
        {
            MalfunctionIndicatorLamp = malfunctionIndicatorLamp;
            AmberWarningLamp = amberWarningLamp;
            RedStopLamp = redStopLamp;
            ProtectLamp = protectLamp;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lamps" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public Lamps(byte[] data)
        {
            // The two-byte form reads the on/off states from data[0] and the flash states from
            // data[1]. The array must hold at least two bytes, or an IndexOutOfRangeException is
            // thrown. Each lamp reads its own 2-bit field: MIL at bits 7-6, stop at bits 5-4,
            // warning at bits 3-2 and protect at bits 1-0.
            MalfunctionIndicatorLamp = new MalfunctionIndicatorLamp(data);
            AmberWarningLamp = new WarningLamp(data);
            RedStopLamp = new StopLamp(data);
            ProtectLamp = new ProtectLamp(data);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lamps"/> class.
        /// </summary>
        /// <param name="lampData">The lamp data.</param>
        public Lamps(byte lampData)
        {
            // The single-byte form never takes the MIL from lampData: it is built from 0 and so is
            // always inactive. The other three lamps get their flash status set to Off whatever
            // the input.
            MalfunctionIndicatorLamp = new MalfunctionIndicatorLamp(0);
            RedStopLamp = new StopLamp(lampData);
            AmberWarningLamp = new WarningLamp(lampData);
            ProtectLamp = new ProtectLamp(lampData);
        }

        /// <summary>
        /// Gets the malfunctions indicator lamp.
        /// </summary>
        public ILamp MalfunctionIndicatorLamp { get; }

        /// <summary>
        /// Gets the amber warning lamp.
        /// </summary>
        public ILamp AmberWarningLamp { get; }

        /// <summary>
        /// Gets the red stop lamp.
        /// </summary>
        public ILamp RedStopLamp { get; }

        /// <summary>
        /// Gets the protect lamp.
        /// </summary>
        public ILamp ProtectLamp { get; }
    }
}
