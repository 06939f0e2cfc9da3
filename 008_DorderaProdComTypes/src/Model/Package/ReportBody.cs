namespace Dordera.ProdCom.Types.Model.Package
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the body of the report
    /// </summary>
    public class ReportBody : ValueObjectBase<ReportBody, IReportBody>, IReportBody
    {
        /// <summary>
        ///     The content of the request
        /// </summary>
        public string Content { get; set; } = null!;

        /// <summary>
        ///     The type of content
        /// </summary>
        public ContentType Type { get; set; }
    }
}
