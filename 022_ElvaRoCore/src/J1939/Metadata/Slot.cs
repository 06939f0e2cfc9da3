/*
 * Describes a slot's scaling: the converter multiplies raw values by ScaleFactor, adds
 * OffsetValue, and reports the result with Unit.
 */
namespace ElvaRo.Core.J1939.Metadata
{
    public class Slot
    {
        public int SlotIdentifier { get; set; }

        public string TransferFunctionType { get; set; }

        public string Scaling { get; set; }

        public double OffsetValue { get; set; }

        public string Unit { get; set; }

        public double ScaleFactor { get; set; }
    }
}
