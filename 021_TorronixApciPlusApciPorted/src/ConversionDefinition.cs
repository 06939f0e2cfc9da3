using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted
{
    // Summary: This class holds the parameters needed to convert a scrambled
    //          parameter. Please note that when scrambling a parameter
    //          we most often decreasing order and divide with resolution, whilst
    //          converting a descrambling we will use the users value, multiply with resolution and increase.
    internal class ConversionDefinition
    {
        #region constructors
        // constructors
        internal ConversionDefinition(ApciDb.PIDStruct pid)
        {
            // All three constructors fill the same six fields, so conversion code reads one shape
            // whichever record it came from.
            this.Invert = pid.bInvert;
            this.PreOffset = pid.sPreOffset;
            this.Offset = pid.sOffset;
            this.Resolution = pid.sResolution;
            this.Signed = pid.bSigned;
            this.Format = pid.bFormat;
        }

        internal ConversionDefinition(ApciDb.PPIDStruct ppid)
        {
            this.Invert = ppid.BInvert;
            this.PreOffset = ppid.SPreOffset;
            this.Offset = ppid.SOffset;
            this.Resolution = ppid.SResolution;
            this.Signed = ppid.BSigned;
            this.Format = ppid.BFormat;
        }

        internal ConversionDefinition(ApciDbPorted.DescrambledParameterStruct par)
        {
            this.Invert = par.uchInvert;
            this.PreOffset = par.fPreOffset;
            this.Offset = par.fOffset;
            this.Resolution = par.fResolution;
            this.Signed = par.uchSigned;
            this.Format = par.bFormat;
        }
        #endregion

        #region public variables
        public byte Invert;
        public float PreOffset;
        public float Offset;
        public float Resolution;
        public byte Signed;
        public byte Format;
        #endregion
        #region public properties
        public bool IsInverted
        {
            // Only exactly 1 counts as inverted; any other value, including other nonzero bytes,
            // reads as not inverted.
            get { return this.Invert == 1; }
        }
        public bool IsSigned
        {
            // As with IsInverted, only the value 1 means signed.
            get { return this.Signed == 1; }
        }
        #endregion
    }
}
