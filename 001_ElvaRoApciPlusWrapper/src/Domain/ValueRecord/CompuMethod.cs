namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// One formula per direction; neither is derived from the other here.
    /// </summary>
    public class CompuMethod : ICompuMethod
    {
        public ICompuMethodFormula InternalToPhysicalFormula { get; set; }
        public ICompuMethodFormula PhysicalToInternalFormula { get; set; }
    }
}
