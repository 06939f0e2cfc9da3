/*
 * Communication settings for ISO 15765, split into a network layer part and an application layer
 * part.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765Settings : ICommunicationSettings
    {
        IIso15765NetworkLayerSettings NetworkLayerSettings { get; }
        IIso15765ApplicationLayerSettings ApplicationLayerSettings { get; }
    }
}
