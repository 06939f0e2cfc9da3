using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Vocom2Rp1210Client.NET;
using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
   /// <summary>
   /// DoIP variant: frames every message with a 4-byte big-endian length that counts its own 4
   /// bytes.
   /// </summary>
   internal class Vocom2V3DoipCarrier : VocomIIV3Rp1210Carrier {
      static private DoubleLog log = new DoubleLog("Vocom2V3DoipCarrier");

      public Vocom2V3DoipCarrier(short clientId, Vocom2V3 rp1210Adapter, IRp1210DynamicLoader rp1210Dll) :
         base(clientId, rp1210Adapter, rp1210Dll) {
      }

      public override short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend) {
         log.Private.Trace("SendMessage ClientId({0}), Blocking = {1}, size= {2}, message: {3}", clientId, blockOnSend, messageSize, new FormattedArray<Byte>(clientMessage, Math.Min(20, messageSize)));
         //prepend messageSize to the message data
         List<byte> diagProtMsg = new List<byte>(messageSize + 4); //extra 4 bytes for message size field data
         // Example: a 10-byte message gets length field 14, and the sent buffer is 14 bytes long.
         BitConverterEx.AddBytesToListBigEndian(diagProtMsg, (ulong) messageSize + 4, 4); // lenght contains also the 4 byte of the message size field itself
         // Only the first messageSize bytes of clientMessage are framed.
         diagProtMsg.AddRange(clientMessage.Take(messageSize));
         byte[] buffToUse = diagProtMsg.ToArray();
         short ret = rp1210Dll.SendMessageDoIP(clientId, buffToUse);
         log.Private.Trace("SendMessage ret={0}", ret);
         return ret;
      }

      public override int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead) {
         log.Private.Trace("ReadMessge ClientId({0}), Blocking = {1} BufferSize = {2}", ClientId, blockOnRead, bufferSize);
         //add extra bytes in front og the apiMessage for the Diagnostic Protocol Message length
         byte[] messageSizeBuffer = BitConverterEx.GetBytesMSBFirst((ulong)bufferSize + 4, 4);
         // Layout: 4 leading bytes, then the 4-byte length at offset 4, then the payload from
         // offset 8; the length slot is preset to bufferSize + 4 before the read.
         byte[] buffer = new byte[bufferSize + 4]; //the buffer neets to be 4 bytes bigger to hold the message size as well.
         Array.Copy(messageSizeBuffer, 0 /*src index*/, buffer, 4 /*dst index*/, 4 /*length*/);         
         // The size argument is a short, so the count passed is capped at short.MaxValue.
         int ret = rp1210Dll.ReadMessage(clientId, buffer, (short)Math.Min(buffer.Length, short.MaxValue), blockOnRead);
         // Without the sign flip, 720 would take the ret > 0 branch and be parsed as message data.
         if (ret == 720) { //no more message
            ret = -720;
         }
         long msgSize = 0;
         if (ret > 0) {//great success
            // Example: length field 20 gives msgSize 16, made up of the 4 leading bytes plus 12
            // payload bytes copied from offset 8.
            msgSize = BitConverterEx.ToInt64(buffer, 4, 4, true) - 4; //we receive the length as a part of the first 4 bytes and we need to subtract 4 because th length itself is sent
            // msgSize below 4 would make the payload copy negative; the other two checks keep the
            // source and destination copies inside their arrays.
            if (msgSize < 4 || msgSize + 4 > buffer.Length || msgSize > apiMessage.Length) {
               log.Private.Trace("ReadMessage ClientId({0}), invalid message length {1}", ClientId, msgSize);
               throw new InvalidLengthException();
            }
            Array.Copy(buffer, 0, apiMessage, 0, 4);
            Array.Copy(buffer, 8, apiMessage, 4, msgSize - 4);
            // The count covers the 4 leading bytes and the payload but not the length field.
            return (int)msgSize;
         } else {
            log.Private.Trace("ReadMessage ClientId({0}), Ret = {1} Message = {2}", ClientId, ret, String.Empty);
            return ret;
         }         
      }
   }
}
