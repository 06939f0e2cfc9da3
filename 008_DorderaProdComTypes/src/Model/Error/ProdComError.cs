#nullable enable
namespace Dordera.ProdCom.Types.Model.Error
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding an error of the ProdCom service.
    /// </summary>
    public class ProdComError : ValueObjectBase<ProdComError, IProdComError>, IProdComError
    {
        public string Message { get; set; } = null!;

        public int Code { get; set; }

        public IReadOnlyDictionary<string, string>? Data { get; set; }
    }
}
