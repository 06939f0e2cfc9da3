namespace Dordera.ProdCom.Types.Model.Package
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Represents a resource.
    /// </summary>
    public class Resource : ValueObjectBase<Resource, IResource>, IResource
    {
        /// <summary>
        ///     <inheritdoc cref="IResource.Uri" />
        /// </summary>
        public string Uri { get; set; } = null!;

        /// <summary>
        ///     <inheritdoc cref="IResource.Base64EncodedContent" />
        /// </summary>
        public string Base64EncodedContent { get; set; } = null!;
    }
}
