namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class IdentifierAndCaption : IIdentifierAndCaption
    {
        /// <summary>
        /// Plain pair with no validation; either string may be null.
        /// </summary>
        public string Identifier { get; set; }
        public string Caption { get; set; }
    }
}
