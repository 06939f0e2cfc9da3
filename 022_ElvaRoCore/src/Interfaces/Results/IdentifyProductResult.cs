/*
 * Reports product information together with both a list of errors and a single error, plus
 * progress. Each of these is nullable and settable.
 */
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class IdentifyProductResult : IIdentifyProductResult
    {
        public IProductInformation? ProductInformation { get; set; }

        public IReadOnlyList<ExceptionBase>? Errors { get; set; }

        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
