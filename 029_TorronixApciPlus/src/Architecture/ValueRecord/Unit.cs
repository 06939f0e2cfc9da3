/*
 * Describes a measurement unit: an identifier, a caption, its physical dimension, and the factor,
 * offset, decimal shift and inversion flag that relate it to the SI unit. Equality requires
 * matching identifiers, compatible captions, approximately equal factor and offset, and the same
 * inversion flag. Hashing uses the identifier alone, which every equal pair shares.
 */
using System;

using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public class Unit : IEquatable< Unit >
    {
        //8000DA0E 19-12-2016: fields made internal in order to avoid fetching all related lazy properties in the constructor
        internal bool isApciDbUnit;
        internal TextPropertyValue caption;

        /// <summary>
        /// Builds a unit with explicit SI conversion data; isApciDbUnit keeps its default false and
        /// IsTea2 is false.
        /// </summary>
        internal Unit(string                 id,
                      TextPropertyValue     caption,
                      PhysicalDimension      physicalDimension,
                      double                 factorSIToUnit,
                      double                 offsetSIToUnit,
                      int                    deltaNumberOfDecimals,
                      bool                   invertCalculationSIToUnit)
        {
            Id                        = id;
            this.caption                  = caption;
            PhysicalDimension         = physicalDimension;
            FactorSIToUnit            = factorSIToUnit;
            OffsetSIToUnit            = offsetSIToUnit;
            DeltaNumberOfDecimals     = deltaNumberOfDecimals;
            InvertCalculationSIToUnit = invertCalculationSIToUnit;
            IsTea2                    = false;
        }

        /// <summary>
        /// Builds a unit flagged through isApciDbUnit; FactorSIToUnit, OffsetSIToUnit and
        /// DeltaNumberOfDecimals keep their default 0.
        /// </summary>
        internal Unit(string                id, 
                      TextPropertyValue     caption, 
                      PhysicalDimension     dimension, 
                      bool                  isTea2)
        {
            this.Id = id;
            this.caption = caption;
            this.IsTea2 = isTea2;
            this.PhysicalDimension = dimension;

            this.isApciDbUnit = true;
            this.IsTea2 = isTea2;
        }
        public bool IsApciDbUnit
        {
            get { return this.isApciDbUnit; }
        }
        
        /// <summary>
        /// Converts the stored TextPropertyValue to text on every read through that type's string
        /// conversion.
        /// </summary>
        public string Caption
        {
            get { return (string)this.caption; }
        }

        public PhysicalDimension PhysicalDimension { get; private set; }
        public double FactorSIToUnit { get; private set; }
        public double OffsetSIToUnit { get; private set; }
        public int DeltaNumberOfDecimals { get; private set; }
        public bool InvertCalculationSIToUnit { get; private set; }
        public string Id { get; }
        public bool IsTea2 { get; } 
       
        /// <summary>
        /// A caption reference of 0 on either side matches any caption. PhysicalDimension and
        /// DeltaNumberOfDecimals are not compared. A null other throws NullReferenceException;
        /// Equals(object) filters null first.
        /// </summary>
        public bool Equals( Unit other )
        {
            bool equalCaption = caption.CaptionRef == 0 ||
                                other.caption.CaptionRef == 0 ||
                                caption.CaptionRef == other.caption.CaptionRef;

            bool equalFactors = FloatingPointComparer.Approximates(FactorSIToUnit, other.FactorSIToUnit) &&
                                FloatingPointComparer.Approximates(OffsetSIToUnit, other.OffsetSIToUnit);

            return Id == other.Id && equalCaption && equalFactors && 
                           InvertCalculationSIToUnit == other.InvertCalculationSIToUnit;
        }
        
        public override bool Equals( object obj )
        {
            Unit prop = obj as Unit;
            return prop != null && Equals( prop );    // Compare to our IEquatable<> interface method
        }
        
        /// <summary>
        /// Hashing only the Id is consistent with Equals, which requires equal Ids.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
