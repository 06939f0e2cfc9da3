/*
 * Carries a single J1939 message as a data response; the data may be null.
 */
using ElvaRo.Core.J1939.Engine;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939DataResponseMessage : MessageBase
{
    #region Properties

    public IJ1939Message? Data { get; }

    #endregion

    #region Constructors

    public J1939DataResponseMessage(IJ1939Message? data)
    {
        Data = data;
    }

    #endregion
}
