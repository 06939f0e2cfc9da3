namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Coupling of a main software parameter (ParameterId) to another one (CoupledParameterId): the
    /// parameter applies when the coupled parameter compares (Operator) to CoupledParameterValue.
    /// </summary>
    public class Apci_CoupledParameter
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int ParameterId { get; set; }
        public int CoupledParameterId { get; set; }
        public double CoupledParameterValue { get; set; }
        public byte Operator { get; set; }
    }
}
