using ElvaRo.Core.ActorModel.Messages.Bus.J1939;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

/// <summary>
///     Encapsulates a Project Response Message and a list of Business Object which can handle the received Variant
///     response.
/// </summary>
internal class J1939ResponseHandler
{
    public J1939PgnResponseMessage Response { get; set; }

    /// <summary>
    /// Starts empty so receivers can be added without a null check; the setter can still replace
    /// it.
    /// </summary>
    public IList<J1939Receiver> ReceiverList { get; set; } = new List<J1939Receiver>();
}
