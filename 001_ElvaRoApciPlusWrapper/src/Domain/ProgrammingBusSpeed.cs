/*
 * Programming bus speed; each nonzero value equals the rate in bits per second.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum ProgrammingBusSpeed
    {
        DontCare = 0,
        Baud250kbps = 250000,        
        Baud500kbps = 500000,        
        Baud1000kbps = 1000000,        
    }
}
