using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// Contains the activation error codes from an activation operation.
   /// </summary>
   public class ActivationResults : IActivationResults
   {
      /// <summary>
      /// Always holds exactly one code, set by the constructor.
      /// </summary>
      List<ActivationErrorCode> activationErrorCodes;
      internal ActivationResults(ActivationErrorCode activationErrorCode)
      {
         activationErrorCodes = new List<ActivationErrorCode>() { activationErrorCode };
      }

      /// <summary>
      /// Not Supported,Implemented due to Interface
      /// </summary>
      /// <param name="vehicle">vehicle</param>
      /// <exception cref="System.NotSupportedException">Not Supported,Implemented due to Interface</exception>
      [Obsolete("Not Supported,Implemented due to Interface")]
      public void Fill(IVehicle vehicle)
      {
         throw new NotSupportedException("Not Supported,Implemented due to Interface");
      }

      /// <summary>
      /// Gets an enumerator of activation error codes
      /// </summary>
      /// <returns>Enumerator of activation error codes</returns>
      public IEnumerator GetEnumerator()
      {
         return activationErrorCodes.GetEnumerator();
      }

      /// <summary>
      /// Count of activation error codes
      /// </summary>
      public int Count { get { return activationErrorCodes.Count; } }

      /// <summary>
      /// Eporting activation error codes of activation operation
      /// </summary>
      public ActivationErrorCode Code { get { return activationErrorCodes.SingleOrDefault(); } }
   }
}
