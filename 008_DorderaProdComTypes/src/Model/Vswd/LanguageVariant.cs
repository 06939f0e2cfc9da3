namespace Dordera.ProdCom.Types.Model.Vswd
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The<see cref="LanguageVariant" /> class defines an language variant.
    /// </summary>
    public class LanguageVariant : ValueObjectBase<LanguageVariant, ILanguageVariant>, ILanguageVariant
    {
        /// <inheritdoc />
        public string? FamilyId { get; set; }

        /// <inheritdoc />
        public string? VariantId { get; set; }
    }
}
