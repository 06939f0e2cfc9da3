/*
 * Names three diagnostic protocols: ISO 14229, SAE J1587 and SAE J1939.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public enum CommunicationProtocol
{
    ISO14229,
    J1587,
    J1939
}
