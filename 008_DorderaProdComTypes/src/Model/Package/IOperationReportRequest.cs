/*
 * Describes an HTTP report request tied to one chassis: the verb, a URI string, a body tagged with
 * its content type, and headers as a read-only string dictionary.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IOperationReportRequest : IEquatable<IOperationReportRequest>
    {
        public IChassisIdentifier ChassisIdentifier { get; }

        public HttpMethodType HttpMethod { get; }

        public string Uri { get; }

        public IReportBody Body { get; }

        public IReadOnlyDictionary<string, string> Headers { get; }
    }
}
