/*
 * Results of probing a CAN channel: one result for ISO 15765 and one for J1939.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Architecture.Commands;



namespace Torronix.ApciPlus.Tools;

using System.Runtime.CompilerServices;

interface ICheckCanbasedProtocolsOnCanChannelResults
{
    Iso15765Result GetIso15765Result();
    J1939Result GetIsoJ1939Result();
}
