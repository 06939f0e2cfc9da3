/*
 * Report payload string tagged with its content type (Json, Xml or FormData).
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IReportBody : IEquatable<IReportBody>
    {
        public string Content { get; }

        public ContentType Type { get; }
    }
}
