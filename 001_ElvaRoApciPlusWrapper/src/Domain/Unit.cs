namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Unit : IUnit
    {
        public bool IsApciDbUnit { get; set; }
        public string Caption { get; set; }
        public IPhysicalDimension PhysicalDimension { get; set; }
        /// <summary>
        /// Factor and offset convert SI values to this unit; the invert flag changes how they
        /// apply.
        /// </summary>
        public double FactorSIToUnit { get; set; }
        public double OffsetSIToUnit { get; set; }
        public int DeltaNumberOfDecimals { get; set; }
        public bool InvertCalculationSIToUnit { get; set; }
        public string Id { get; set; }
        public bool IsTea2 { get; set; }
    }
}
