/*
 * Error message for a failed bus product identification; it hands the exception and progress to
 * ErroredMessage and also keeps the exception under its specific IdentifyProductException type.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct
{
    internal class BusIdentifyProductErrorMessage : ErroredMessage
    {
        #region Constructors

        public BusIdentifyProductErrorMessage(IdentifyProductException exception, IProgress progress)
            : base(exception, progress)
        {
            IdentifyProductException = exception;
        }

        #endregion

        #region Properties

        public IdentifyProductException IdentifyProductException { get; }

        #endregion
    }
}
