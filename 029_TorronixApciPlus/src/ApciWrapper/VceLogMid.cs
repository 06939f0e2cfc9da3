namespace Torronix.ApciPlus.ApciWrapper
{
    /// <summary>
    /// Represents the head part(VceMidStruct +empty padding) of a log entry in the VCE Log file
    /// </summary>
    public class VceLogMid
    {
        /// <summary>
        /// Message ID, 73 for BCM1/BCM2, 96 for VCM3
        /// </summary>
        public byte Mid;

        /// <summary>
        /// eg. if FW=B50.0.0 then VersionHigh = 0
        /// </summary>
        public byte VersionHigh;

        /// <summary>
        /// eg. if FW=B50.0.0 then VersionLow = 50
        /// </summary>
        public byte VersionLow;

        /// <summary>
        /// Condition of most recent Log entry read since last clear
        /// </summary>
        public byte Type;

        /// <summary>
        /// Total number of Log entries in MID
        /// </summary>
        public uint NumberOfLogX;

        /// <summary>
        /// Read sequence number
        /// </summary>
        public byte ReadingNumber;

        /// <summary>
        /// Leaves every field at zero for callers that fill the fields in afterwards.
        /// </summary>
        internal VceLogMid()
        {
        }

        /// <summary>
        /// Copies the native header struct into managed fields so the struct need not outlive the
        /// call.
        /// </summary>
        internal VceLogMid(Apci.VceMidStruct resultVceMidStruct)
        {
            Mid = resultVceMidStruct.uchMID;
            VersionHigh = resultVceMidStruct.uchVersionHigh;
            VersionLow = resultVceMidStruct.uchVersionLow;
            Type = resultVceMidStruct.uchType;
            NumberOfLogX = resultVceMidStruct.ulNumberOfLog_X;
            ReadingNumber = resultVceMidStruct.uchReadingNumber;
        }

        /// <summary>
        /// Copy constructor; every field is a value type, so the copy shares nothing with the
        /// source.
        /// </summary>
        public VceLogMid(VceLogMid node)
        {
            Mid = node.Mid;
            VersionHigh = node.VersionHigh;
            VersionLow = node.VersionLow;
            Type = node.Type;
            NumberOfLogX = node.NumberOfLogX;
            ReadingNumber = node.ReadingNumber;
        }

        /// <summary>
        /// Two headers are equal only when all six fields match; adding a field means updating
        /// this, the copy constructor and GetHashCode together.
        /// </summary>
        public bool Equals(VceLogMid other)
        {
            if (other == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other.Mid == Mid 
                && other.VersionHigh == VersionHigh 
                && other.VersionLow == VersionLow 
                && other.Type == Type 
                && other.NumberOfLogX == NumberOfLogX 
                && other.ReadingNumber == ReadingNumber;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check, so a derived instance never equals a VceLogMid even with the
            // same fields, which keeps the comparison symmetric.
            if (obj.GetType() != typeof (VceLogMid))
            {
                return false;
            }

            return Equals((VceLogMid)obj);
        }

        public override int GetHashCode()
        {
            // Calculate the hash code of the object based on a combination of the hash codes of its individual properties.
            int hash = Mid.GetHashCode();
            // Multiplying by 397 before each XOR makes field order count, so swapped VersionHigh
            // and VersionLow values usually hash differently. Overflow wraps silently, since the
            // project does not use checked arithmetic.
            hash = hash * 397 ^ VersionHigh.GetHashCode();
            hash = hash * 397 ^ VersionLow.GetHashCode();
            hash = hash * 397 ^ Type.GetHashCode();
            hash = hash * 397 ^ NumberOfLogX.GetHashCode();
            hash = hash * 397 ^ ReadingNumber.GetHashCode();
            return hash;
        }
    }
}
