/*
 * Pairs the adapter settings with the communication settings for one connection.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IConnectionSettings
    {
        IAdapterSettings AdapterSettings { get; }
        ICommunicationSettings CommunicationSettings { get; }
    }
}
