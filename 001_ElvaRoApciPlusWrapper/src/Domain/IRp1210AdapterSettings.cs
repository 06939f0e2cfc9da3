/*
 * RP1210 adapter options: echo, message filter behaviour, and transmit and receive buffer sizes.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IRp1210AdapterSettings : IAdapterSettings
    {
        bool EchoOn { get; }
        
        bool SetAllFiltersToPass { get; }
        
        bool InclusiveFiltering { get; }
        
        int TxBufferSize { get; }
        
        int RxBufferSize { get; }
    }
}
