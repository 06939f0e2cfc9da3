using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// Hold result from DefineDynamicDataIdentifier command.
   /// </summary>
   public class DefineDynamicDataIdentifierResult : IDefineDynamicDataIdentifierResult
   {

   }
}
