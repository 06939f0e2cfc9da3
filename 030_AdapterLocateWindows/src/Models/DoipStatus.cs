namespace AdapterLocate.Windows.Models;

public enum DoipStatus : byte
{
    /// <summary>
    /// Zero means no DoIP status was reported.
    /// </summary>
    NotAvailable = 0,  // DoIP status not available
    Detecting = 1,     // Currently detecting DoIP
    NoDoipDetected = 2,// No DoIP detected
    
    DoipVariantA = 3,
    DoipVariantB = 4
}
