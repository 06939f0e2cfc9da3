namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class CompuMethodFormula : ICompuMethodFormula
    {
        public string Id { get; set; }
        /// <summary>
        /// Constants are keyed by name and kept beside the textual Expression.
        /// </summary>
        public IReadOnlyDictionary<string, double> FormulaConstants { get; set; }
        public string Expression { get; set; }
        public string Category { get; set; }
    }
}
