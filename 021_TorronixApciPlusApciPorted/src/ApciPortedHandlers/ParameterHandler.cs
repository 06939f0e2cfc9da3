/*
 * Reads and writes ECU parameters over a J1587 port, working from a parameter descriptor that
 * external callers supply scrambled and that is descrambled and checked against authorization
 * flags. Each access logs into the ECU for the parameter's memory area, then moves data in chunked
 * request/reply messages with retries. Numeric values are scaled, rounded and packed into 1, 2 or
 * 4 byte fields by GetArrayFromValue, and unpacked by GetValueFromArray; strings are read one byte
 * per character. Writes to a plain memory area first read the old bytes and then patch a two-byte
 * XOR checksum stored elsewhere, through an internal string read and write that skip validation
 * and the checksum step. External reads can be served from or stored in a static per-MID
 * ParameterCache, which InitCache or DestroyCache must create before ReadParameter runs.
 */
using Torronix.ApciPlus.ApciPorted.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.ApciPorted.Cache;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using ApciDb = Torronix.ApciPlus.ApciWrapper.ApciDb;
using ApciDbPorted = Torronix.ApciPlus.ApciPorted;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    /// <summary>
    /// Stateless apart from the shared MyCache field, so every caller in the process works against
    /// the same cache instance.
    /// </summary>
    internal static class ParameterHandler
    {
        /// <summary>
        /// Null until InitCache or DestroyCache runs; the cache-setting methods below return
        /// ComDllNotLoaded while it is null, whereas ReadParameter uses it without a check.
        /// </summary>
        private static ParameterCache MyCache;

        private static readonly PrivateLog log = new PrivateLog(typeof(MidHandler));

        /// <summary>
        /// Disposes the current cache if there is one and stores a new empty ParameterCache, so
        /// MyCache is never null after this call.
        /// </summary>
        public static void DestroyCache()
        {
            MyCache?.Dispose();

            MyCache = new ParameterCache();
        }

        /// <summary>
        /// Encodes a run of values into one byte block. The loop steps j by bDataSize up to
        /// CalculateDataLength, encoding value[0], value[1] and so on in order and appending each
        /// element's bytes. For a Characteristic with bDataSize 2 and 8 X-axis points, 8 values
        /// become 16 bytes; value must hold at least that many elements.
        /// </summary>
        public static byte[] GetArrayFromValue(ApciDbPorted.DescrambledParameterStruct parameterStruct, double[] value)
        {
            byte[] returnBytes;
            List<byte> returnByteList = new List<byte>();
            ushort totalDataLength = CalculateDataLength(parameterStruct);

            int i = 0;
            for (int j = 0; j < totalDataLength; j += parameterStruct.bDataSize)
            {
                returnBytes = GetArrayFromValue(parameterStruct, value[i]);
                returnByteList.AddRange(returnBytes);
                i++;
            }

            return returnByteList.ToArray();
        }
        /// <summary>
        /// Encodes one engineering value into its raw ECU field by undoing GetValueFromArray step
        /// by step: optional inversion, subtract fOffset, divide by fResolution, subtract
        /// fPreOffset, round to an integer unless the field is a float, narrow to bDataSize bytes,
        /// and order them. Example: fOffset 10, fResolution 0.5, fPreOffset 0, unsigned, 2 bytes,
        /// LoHi. The value 25 becomes 15, then 30, and is sent as 0x1E 0x00.
        /// </summary>
        public static byte[] GetArrayFromValue(ApciDbPorted.DescrambledParameterStruct ParameterStruct, double value)
        {
            double tempValue = value;
            uint valueToReturn = 0;
            List<byte> byteList = new List<byte>();

            // Inversion comes first here and last in GetValueFromArray, so the two directions
            // mirror each other; values that CanBeInverted rejects pass through unchanged.
            if (ParameterStruct.uchInvert == 1)
            {
                if (EqualityUtil.CanBeInverted(tempValue))
                    tempValue = 1 / tempValue;
            }

            // The order matters: these three steps undo the decoder's add-preoffset, multiply,
            // add-offset sequence in reverse.
            tempValue -= ParameterStruct.fOffset;
            tempValue /= ParameterStruct.fResolution;
            tempValue -= ParameterStruct.fPreOffset;

            if (ParameterStruct.uchSigned == (int)ApciDbPorted.Sign.Float)
            {
                if (ParameterStruct.bDataSize == 4)
                {
                    // Float fields carry the IEEE single-precision bit pattern. The double is
                    // narrowed to float and its four bytes are reinterpreted as a uint, which the
                    // packing below splits like any integer.
                    valueToReturn = BitConverter.ToUInt32(BitConverter.GetBytes((float)tempValue), 0);
                }
                else
                {
                    // Unsupported size with signed float.
                    valueToReturn = 0;
                }
            }
            else
            {
                // Rounds to the nearest integer, sending exact halves to the even neighbour. For
                // positive values with wholePart at least 1, tempValue % wholePart is the
                // fraction. So 2.5 gives 2, 3.5 gives 4 and 3.4 gives 3.
                double wholePart;
                if (tempValue > 0)
                {
                    wholePart = Math.Truncate(tempValue);
                    if (((tempValue % wholePart) == 0.5) && ((((uint)wholePart) & 1) == 0))
                    {
                        tempValue = Math.Floor(tempValue);
                    }
                    else
                    {
                        tempValue = Math.Floor(tempValue + 0.5);
                    }
                }
                else
                {
                    // Negative values are rounded on their magnitude and then negated back, so
                    // -2.5 becomes -2 and -3.5 becomes -4, matching the positive branch.
                    tempValue *= -1;
                    wholePart = Math.Truncate(tempValue);

                    if (((tempValue % wholePart) == 0.5) && ((((uint)wholePart) & 1) == 0))
                    {
                        tempValue = Math.Floor(tempValue);
                    }
                    else
                    {
                        tempValue = Math.Floor(tempValue + 0.5);
                    }

                    tempValue *= -1;
                }

                // Signed values pass through the signed type of the field width, so negatives are
                // sign-extended into the uint. For example, -3 in a 1-byte field becomes
                // 0xFFFFFFFD, and its low byte 0xFD is what gets sent.
                if (ParameterStruct.uchSigned == (int)ApciDbPorted.Sign.Signed)
                {
                    switch (ParameterStruct.bDataSize)
                    {
                        case 1:
                            valueToReturn = (uint)(sbyte)tempValue;
                            break;

                        case 2:
                            valueToReturn = (uint)(Int16)tempValue;
                            break;

                        case 4:
                            valueToReturn = (uint)(Int32)tempValue;
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Unsigned fields convert directly; only the low bDataSize bytes survive the
                    // packing below.
                    valueToReturn = (uint)tempValue;
                }
            }

            // Bytes are always emitted least significant first; a size other than 1, 2 or 4 leaves
            // the list empty.
            switch (ParameterStruct.bDataSize)
            {
                case 1:
                    byteList.Add((byte)(valueToReturn & 0xFF));
                    break;

                case 2:
                    byteList.Add((byte)(valueToReturn & 0xFF));
                    byteList.Add((byte)((valueToReturn & 0xFF00) >> 8));
                    break;

                case 4:
                    byteList.Add((byte)(valueToReturn & 0xFF));
                    byteList.Add((byte)((valueToReturn & 0xFF00) >> 8));
                    byteList.Add((byte)((valueToReturn & 0xFF0000) >> 16));
                    byteList.Add((byte)((valueToReturn & 0xFF000000) >> 24));
                    break;
            }

            // byte order
            if (ParameterStruct.uchByteOrder != (int)ApciDbPorted.ByteOrder.LoHi)
            {
                // For any byte order other than LoHi the low-first list is reversed, so 0x1234 in
                // 2 bytes becomes 0x12 0x34.
                byteList.Reverse();
            }

            return byteList.ToArray();
        }

        /// <summary>
        /// Decodes one raw field into an engineering value. It assembles an unsigned integer in the
        /// field's byte order and reinterprets it as signed, float or unsigned. It then adds
        /// fPreOffset, multiplies by fResolution, adds fOffset and optionally inverts.
        /// puchDataArray must hold at least bDataSize bytes.
        /// </summary>
        private static void GetValueFromArray(ApciDbPorted.DescrambledParameterStruct parameterStruct, byte[] puchDataArray, out double pdValue)
        {
            pdValue = 0;
            uint value = 0;

            if (parameterStruct.uchByteOrder == (int)ApciDbPorted.ByteOrder.LoHi)
            {
                // LoHi walks from the most significant byte at the highest index down, shifting
                // after each one, and adds byte 0 last. Bytes 0x34 0x12 give 0x12, then 0x1200,
                // then 0x1234.
                for (int i = parameterStruct.bDataSize - 1; i > 0; i--)
                {
                    value += puchDataArray[i];
                    value <<= 8;
                }
                value += puchDataArray[0];
            }
            else
            {
                // In the other byte order the first byte is most significant, so the same
                // shift-and-add runs forward and the last byte is added unshifted.
                for (int i = 0; i < parameterStruct.bDataSize - 1; i++)
                {
                    value += puchDataArray[i];
                    value <<= 8;
                }
                value += puchDataArray[parameterStruct.bDataSize - 1];
            }

            if (parameterStruct.uchSigned == (int)ApciDbPorted.Sign.Signed)
            {
                // Casting the assembled uint to the signed type of the field width restores the
                // sign, so 0xFFFE in a 2-byte field becomes -2. A width outside 1, 2 or 4 leaves
                // pdValue at 0.
                switch (parameterStruct.bDataSize)
                {
                    case 1:
                        sbyte sbyteValue = (sbyte)value;
                        pdValue = sbyteValue;
                        break;
                    case 2:
                        Int16 int16Value = (Int16)value;
                        pdValue = int16Value;
                        break;
                    case 4:
                        Int32 int32Value = (Int32)value;
                        pdValue = int32Value;
                        break;
                    default:
                        break;
                }
            }
            else if (parameterStruct.uchSigned == (int)ApciDbPorted.Sign.Float)
            {
                // Reinterprets the 32 bits as a single-precision float; GetBytes and ToSingle use
                // the same machine byte order, so the bits stay as assembled.
                byte[] wBytes = BitConverter.GetBytes(value);
                pdValue = BitConverter.ToSingle(wBytes, 0);
            }
            else
            {
                pdValue = value;
            }

            // Mirrors the encode example: raw 30 with fPreOffset 0, fResolution 0.5 and fOffset 10
            // gives 30, then 15, then 25.
            pdValue += parameterStruct.fPreOffset;
            pdValue *= parameterStruct.fResolution;
            pdValue += parameterStruct.fOffset;

            if (parameterStruct.uchInvert == 1)
            {
                if (EqualityUtil.CanBeInverted(pdValue))
                    pdValue = 1 / pdValue;
            }
        }

        /// <summary>
        /// Returns a parameter's byte length from its format. Numeric and String use bDataSize
        /// alone. Characteristic, Characteristic16 and Bool multiply it by the X-axis count,
        /// Characteristic8 by the Y-axis count, and CharacteristicSurface by both. Any other format
        /// yields 0, so the read and write loops send nothing. A surface with bDataSize 2, 4 X
        /// points and 5 Y points gives 40; products above 65535 are truncated by the ushort cast.
        /// </summary>
        internal static ushort CalculateDataLength(ApciDb.ParameterStruct pStruct)
        {
            ushort usDataLength = 0;

            switch (pStruct.bFormat)
            {
                case (byte)ApciDbPorted.Format.Numeric:
                case (byte)ApciDbPorted.Format.String:
                    usDataLength = pStruct.bDataSize;
                    break;
                case (byte)ApciDbPorted.Format.Characteristic:
                case (byte)ApciDbPorted.Format.Characteristic16:
                case (byte)ApciDbPorted.Format.Bool:
                    usDataLength = (ushort)(pStruct.bDataSize * pStruct.sXAxisNumberOfData);
                    break;
                case (byte)ApciDbPorted.Format.Characteristic8:
                    usDataLength = (ushort)(pStruct.bDataSize * pStruct.sYAxisNumberOfData);
                    break;
                case (byte)ApciDbPorted.Format.CharacteristicSurface:
                    usDataLength = (ushort)(pStruct.bDataSize * pStruct.sXAxisNumberOfData * pStruct.sYAxisNumberOfData);
                    break;
                default:
                    break;
            }
            return usDataLength;
        }

        /// <summary>
        /// Chooses which authorization flags and formats ValidateParameterStruct applies, and
        /// whether ReadParameter fills a double array or a StringBuilder.
        /// </summary>
        public enum NumOrStr
        {
            Numeric,
            String,
        }

        /// <summary>
        /// Chooses between the read and write variants of the authorization flags and edit-level
        /// lists.
        /// </summary>
        public enum RwAccess
        {
            Read,
            Write
        }

        /// <summary>
        /// Builds a descrambled copy of the raw descriptor and validates it for the requested kind
        /// and direction. A failed descramble returns AccessDeniedParamDblOffFail before any
        /// validation runs; descrambled is assigned either way.
        /// </summary>
        internal static ReturnCode DescrambleAndValidate(
            ApciDb.ParameterStruct scrambled,
            out ApciDbPorted.DescrambledParameterStruct descrambled,
            NumOrStr numOrStr,
            RwAccess access)
        {
            descrambled = new ApciDbPorted.DescrambledParameterStruct(scrambled);
            if (!ApciDbPorted.DescrambledParameterStruct.DescrambleParameterStruct(descrambled, true))
                return ReturnCode.AccessDeniedParamDblOffFail;

            ReturnCode result = ValidateParameterStruct(descrambled, numOrStr, access);
            if (result != 0)
                return result;

            return ReturnCode.Success;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. The order is: the
        /// global enable flag for this kind and direction, the edit level, the access level range
        /// and its per-level flag, and the format. Numeric parameters also need a valid data size
        /// and, for writes, a nonzero resolution.
        /// </summary>
        private static ReturnCode ValidateParameterStruct(
            ApciDbPorted.DescrambledParameterStruct parameterStruct,
            NumOrStr numOrStr,
            RwAccess access)
        {
            // Picks one of four global flags by kind and direction; when that flag is off, nothing
            // else is checked.
            bool enable = numOrStr ==
                NumOrStr.Numeric ?
                (access == RwAccess.Read ?
                   Authorization.ENABLE_READ_NUMERIC_PARAMETER
                 : Authorization.ENABLE_WRITE_NUMERIC_PARAMETER)
              : (access == RwAccess.Read ?
                   Authorization.ENABLE_READ_STRING_PARAMETER
                 : Authorization.ENABLE_WRITE_STRING_PARAMETER);
            if (!enable)
                return ReturnCode.DisabledInApci;

            // EditLevelATT to EditLevel, 0 is non editable.
            List<int> allowedLevels = (access == RwAccess.Read ?
                new List<int> {
                    (int)ApciDbPorted.EditLevel.Level0, // Read Only
                    (int)ApciDbPorted.EditLevel.Level1  // Proper access
                }
              : new List<int> {
                    (int)ApciDbPorted.EditLevel.Level1, // Proper access
                    (int)ApciDbPorted.EditLevel.Level2  // Limited access
                });

            if (!allowedLevels.Contains(parameterStruct.bEditLevel))
                return ReturnCode.DisabledInApci;

            // Access Level 
            if (parameterStruct.bLevel < 1 || parameterStruct.bLevel > 7)
                return ReturnCode.AciLevelOutOfBound;
            if (!(access == RwAccess.Read ?
                    Authorization.ENABLE_READ_PARAMETER(parameterStruct.bLevel) :
                    Authorization.ENABLE_WRITE_PARAMETER(parameterStruct.bLevel)))
                return ReturnCode.DisabledInApci;

            // Format
            if (!(numOrStr == NumOrStr.Numeric ?
                new byte[] {(byte)ApciDbPorted.Format.Numeric,
                        (byte)ApciDbPorted.Format.Characteristic,
                        (byte)ApciDbPorted.Format.Characteristic16,
                        (byte)ApciDbPorted.Format.Characteristic8,
                        (byte)ApciDbPorted.Format.CharacteristicSurface,
                        (byte)ApciDbPorted.Format.Bool
                    } : new byte[] { (byte)ApciDbPorted.Format.String }).Contains(parameterStruct.bFormat))
                return ReturnCode.ParamFormatWrong;

            if (numOrStr == NumOrStr.Numeric)
            {
                // Only 1, 2 and 4 byte fields can be packed and unpacked by GetArrayFromValue and
                // GetValueFromArray.
                if (parameterStruct.bDataSize != 1
                    && parameterStruct.bDataSize != 2
                    && parameterStruct.bDataSize != 4)
                    return ReturnCode.AccessDeniedParamDblOffFail;

                // GetArrayFromValue divides by fResolution, so a write with a resolution regarded
                // as zero is refused; reads only multiply by it and are allowed.
                if (access == RwAccess.Write && EqualityUtil.IsRegardedAsZero(parameterStruct.fResolution))
                {
                    return ReturnCode.AccessDeniedParamDblOffFail;
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Keeps the two-byte checksum at lChecksumAddress in step with a write. It reads the
        /// current two checksum bytes as a string parameter, XORs out each old data byte and XORs
        /// in the matching new one, then writes the two bytes back. oldValue and newValue must each
        /// hold CalculateDataLength(parameterStruct) bytes.
        /// </summary>
        private static ReturnCode UpdateChecksum(
            Port MyPort,
            Login MyLogin,
            byte[] oldValue,
            byte[] newValue,
            ComProps localComStruct,
            ApciDbPorted.DescrambledParameterStruct parameterStruct,
            Fingerprint fingerPrint)
        {
            // Builds a descriptor for the checksum: the parameter's MID, byte order and area,
            // identity scaling, and String format with bDataSize 2, so exactly two bytes are read
            // and written.
            ApciDbPorted.ParameterStructBuffer buf = new ApciDbPorted.ParameterStructBuffer();
            buf.uchMIDNumber = parameterStruct.uchMIDNumber;
            buf.uchInvert = 0;
            buf.fPreOffset = 0;
            buf.fResolution = 1;
            buf.fOffset = 0;
            buf.uchByteOrder = parameterStruct.uchByteOrder;
            buf.lAddress = parameterStruct.lChecksumAddress;
            buf.szParameterCode = "";
            buf.szSWPartNumber = "";

            ApciDbPorted.DescrambledParameterStruct pChecksumParam =
                new ApciDbPorted.DescrambledParameterStruct(buf);
            pChecksumParam.bFormat = (byte)ApciDbPorted.Format.String;
            pChecksumParam.bDataSize = 2;
            pChecksumParam.bAreaNumber = parameterStruct.bAreaNumber;

            StringBuilder existingCheckSum = new StringBuilder(3);
            // Goes through ReadParameter with isExternalCall false, so this descriptor is neither
            // descrambled nor validated and the cache is not consulted.
            ReturnCode returnCode = ReadStringParameterInternal(MyPort, MyLogin, pChecksumParam, ref localComStruct, existingCheckSum);
            if (returnCode != ReturnCode.Success)
            {
                return returnCode;
            }

            ushort totalLength = CalculateDataLength(parameterStruct);
            for (int i = 0; i < totalLength; i++)
            {
                // Each data byte folds into the checksum byte that matches its address parity.
                // With lAddress 0x100, offsets 0, 2 and 4 go into character 0 and offsets 1, 3 and
                // 5 into character 1; an odd lAddress swaps the pairing.
                int cIndex = (parameterStruct.lAddress + i) % 2 != 0 ? 1 : 0;
                // XORing with the old byte and then the new one removes the old contribution and
                // adds the new one, so unchanged bytes leave the checksum as it was.
                existingCheckSum[cIndex] = (char)(existingCheckSum[cIndex] ^ oldValue[i]);
                existingCheckSum[cIndex] = (char)(existingCheckSum[cIndex] ^ newValue[i]);
            }

            // WriteStringParameterInternal passes isExternalCall false, which skips the old-value
            // read and the checksum step, so this write does not come back into UpdateChecksum.
            returnCode = WriteStringParameterInternal(MyPort, MyLogin, pChecksumParam, ref localComStruct, existingCheckSum, fingerPrint);

            return returnCode;
        }

        /// <summary>
        /// Reads a string for internal use with a blank fingerprint and discards the timestamp;
        /// isExternalCall false skips validation and caching.
        /// </summary>
        private static ReturnCode ReadStringParameterInternal(
            Port MyPort,
            Login MyLogin,
            ApciDb.ParameterStruct param,
            ref ComProps comStruct,
            StringBuilder sValue)
        {
            Fingerprint fingerPrint = new Fingerprint();
            uint pulTime;
            return
                ReadParameter(MyPort, MyLogin, NumOrStr.String, param, ref comStruct, sValue, pulTime: out pulTime, fingerPrint, false);
        }

        /// <summary>
        /// Logs into the ECU for a write and reports the memory type and the largest data chunk per
        /// write message. EEPROM logins pass no fingerprints, while other areas pass both. The
        /// serial area is refused before any login, and the out values stay 0 on that path.
        /// </summary>
        private static ReturnCode LoginEcu(
            Login MyLogin,
            ApciDbPorted.DescrambledParameterStruct parameterStruct,
            ComProps localComStruct,
            Fingerprint newFingerPrint,
            Fingerprint oldFingerPrint,
            out byte memoryType,
            out byte maxMessageLength)
        {
            memoryType = 0;
            maxMessageLength = 0;
            if (parameterStruct.bAreaNumber == ((byte)ApciDbPorted.ParameterAccess.AreaNumberEEPROM))
            {
                memoryType = (byte)ApciDbPorted.MemoryType.EEPROM;
                // Uses 12-byte chunks when the parameter starts at or below 0xFFFF and 11
                // otherwise. WriteData also drops to 11 once a chunk crosses 0xFFFF and switches
                // to the extended message, which carries one more address byte.
                maxMessageLength = parameterStruct.lAddress <= 0xFFFF ? (byte)0x0C : (byte)0x0B;
                return MyLogin.LoginECU(
                    parameterStruct.uchMIDNumber,
                    memoryType,
                    parameterStruct.bAreaNumber,
                    parameterStruct.uchPWReadWriteHighByte,
                    parameterStruct.uchPWReadWriteLowByte,
                    localComStruct,
                    null, null);
            }
            else if (parameterStruct.bAreaNumber == ((byte)ApciDbPorted.ParameterAccess.AreaNumberSerial))
            {
                return ReturnCode.CannotWriteThisAreaNumber;
            }
            else
            {
                memoryType = (byte)ApciDbPorted.MemoryType.MemoryArea;
                maxMessageLength = 0x0C;

                return MyLogin.LoginECU(
                    parameterStruct.uchMIDNumber,
                    memoryType,
                    parameterStruct.bAreaNumber,
                    parameterStruct.uchPWReadWriteHighByte,
                    parameterStruct.uchPWReadWriteLowByte,
                    localComStruct,
                    newFingerPrint,
                    oldFingerPrint);
            }
        }

        /// <summary>
        /// Sends the encoded bytes in chunks of at most maxMessageLength, one request per chunk.
        /// Each chunk is retried on communication error or timeout up to
        /// localComStruct.numberOfRetries attempts. A chunk counts as written only when the reply
        /// carries the generic OK id. A memory-access-failed reply becomes ErrorDenied, any other
        /// id becomes ReceivedUnexpectedMessageFromECU, and the first failing chunk ends the write.
        /// data must hold at least CalculateDataLength(parameterStruct) bytes.
        /// </summary>
        private static ReturnCode WriteData(
            Port MyPort,
            byte memoryType,
            byte maxMessageLength,
            byte[] data,
            ComProps localComStruct,
            ApciDbPorted.DescrambledParameterStruct parameterStruct)
        {
            ushort totalDataLength = CalculateDataLength(parameterStruct);
            ReturnCode returnCode;

            for (int i = 0; i < totalDataLength; i += maxMessageLength)
            {
                byte currentDataLength;
                // Sends full chunks until the tail, so 30 bytes in 12-byte chunks go out as 12, 12
                // and 6.
                if (((i + maxMessageLength) <= totalDataLength))
                {
                    currentDataLength = maxMessageLength;
                }
                else
                {
                    currentDataLength = (byte)(totalDataLength - i);
                }

                long currentAddress = parameterStruct.lAddress + i;
                J1587SendMessage message = null;
                byte secondMessageLength = 0;
                byte[] messageBody;

                if (memoryType == ((int)ApciDbPorted.MemoryType.MemoryArea))
                {
                    // A memory-area request has eight header bytes followed by the data. Byte 3
                    // counts what follows it: id, count, two address bytes and the data. Only the
                    // low 16 address bits are sent, high byte first.
                    messageBody = new byte[8 + currentDataLength];
                    messageBody[0] = Defines.PCMD_TESTER;
                    messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                    messageBody[2] = parameterStruct.uchMIDNumber;
                    messageBody[3] = (byte)(4 + currentDataLength);
                    messageBody[4] = ((int)ApciDbPorted.MessageId.WriteMemArea);
                    messageBody[5] = currentDataLength;
                    messageBody[6] = (byte)((currentAddress & 0xFF00) >> 8);
                    messageBody[7] = (byte)(currentAddress & 0xFF);
                    Array.Copy(data, i, messageBody, 8, currentDataLength);

                    message = new J1587SendMessage(messageBody, ((byte)1));
                }
                else if (memoryType == ((int)ApciDbPorted.MemoryType.EEPROM))
                {
                    // A chunk that starts within 16-bit addressing but would end past 0xFFFF is
                    // cut at 0xFFFF, and secondMessageLength records how many bytes were cut so
                    // the next step covers them. Example: starting at 0xFFF8 with 12 bytes would
                    // end at 0x10003, so 4 bytes are cut and 8 are sent.
                    if (currentAddress <= 0xFFFF && ((currentAddress + currentDataLength - 1) > 0xFFFF))
                    {
                        secondMessageLength = (byte)(currentAddress + currentDataLength - 1 - 0xFFFF);
                        currentDataLength -= secondMessageLength;

                        maxMessageLength = 0x0B;
                    }
                    else
                    {
                        secondMessageLength = 0;
                    }

                    // Chunks ending at or below 0xFFFF use the 16-bit write; the rest use the
                    // extended write, which has a three-byte address and one more header byte.
                    if (currentAddress + currentDataLength - 1 <= 0xFFFF)
                    {
                        messageBody = new byte[8 + currentDataLength];
                        messageBody[0] = Defines.PCMD_TESTER;
                        messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                        messageBody[2] = parameterStruct.uchMIDNumber;
                        messageBody[3] = (byte)(4 + currentDataLength);
                        messageBody[4] = ((int)ApciDbPorted.MessageId.WriteNVArea);
                        messageBody[5] = currentDataLength;
                        messageBody[6] = (byte)((currentAddress & 0xFF00) >> 8);
                        messageBody[7] = (byte)(currentAddress & 0xFF);
                        Array.Copy(data, i, messageBody, 8, currentDataLength);
                    }
                    else
                    {
                        messageBody = new byte[9 + currentDataLength];
                        messageBody[0] = Defines.PCMD_TESTER;
                        messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                        messageBody[2] = parameterStruct.uchMIDNumber;
                        messageBody[3] = (byte)(5 + currentDataLength);
                        messageBody[4] = ((int)ApciDbPorted.MessageId.WriteExtNVArea);
                        messageBody[5] = currentDataLength;
                        messageBody[6] = (byte)((currentAddress & 0xFF0000) >> 16);
                        messageBody[7] = (byte)((currentAddress & 0xFF00) >> 8);
                        messageBody[8] = (byte)(currentAddress & 0xFF);
                        Array.Copy(data, i, messageBody, 9, currentDataLength);
                    }
                    message = new J1587SendMessage(messageBody, ((byte)1));

                }

                // Seeding the code with DllCommunicationError makes the loop send at least once
                // whenever retries are above zero.
                returnCode = ReturnCode.DllCommunicationError;

                int numberOfRetries = localComStruct.numberOfRetries;
                J1587ReceiveMessage receiveMessage = null;
                // The reply from this MID may carry either the write-success id or the
                // memory-access-failed id, so SendReceive is given a filter for each.
                MailboxFilter.Filter[] filters = new MailboxFilter[] {
                    new MailboxFilter(parameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciDbPorted.MemoryMessageId.MemoryAreaDataWrittenSuccessfully), ((ushort)ApciProperties.MessageReservedSam)),
                    new MailboxFilter(parameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciProperties.MessageIdMemoryAccessFailed), ((ushort)ApciProperties.MessageReservedSam))
                }.Select(f => f.filter).ToArray();

                while ((returnCode == ReturnCode.DllCommunicationError || returnCode == ReturnCode.TransmittedMessageTimeout) && numberOfRetries > 0)
                {
                    // Each attempt uses one retry. The loop ends on any result other than
                    // communication error or timeout, or when attempts run out, and keeps the last
                    // code.
                    returnCode = MyPort.SendReceive(message, localComStruct.sendTimeout, filters, 0x02, localComStruct.receiveTimeout, out receiveMessage);
                    numberOfRetries--;
                }

                if (returnCode == ReturnCode.Success)
                {
                    // Byte 4 of the reply holds its message id, at the same position as the id in
                    // the request.
                    byte messageId = receiveMessage.Message[4];
                    switch (messageId)
                    {
                        case ApciProperties.MsgIdGenericOk:
                            break;

                        case ApciProperties.MessageIdMemoryAccessFailed:
                            return ReturnCode.ErrorDenied;

                        default:
                            log.Error("M2008 C0001:{0}", receiveMessage?.Message[4] ?? 0);
                            return ReturnCode.ReceivedUnexpectedMessageFromECU;
                    }
                }
                else
                {
                    return returnCode;
                }

                // After a cut chunk, i is moved back so the next step starts right after the bytes
                // actually sent. With i 0, 8 bytes sent and maxMessageLength now 11, i becomes -3,
                // and the loop's += 11 brings it to 8, where the next chunk starts at 0x10000.
                if (secondMessageLength != 0)
                {
                    i = (i - maxMessageLength + currentDataLength);
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Reads a parameter into resultValue. For Numeric it must be a double[] with room for
        /// every element; for String it must be a StringBuilder that receives one character per
        /// byte. External calls are descrambled, validated and may use the cache, while internal
        /// calls use the descriptor as given. pulTime gets the first reply's timestamp, or stays 0
        /// on a cache hit.
        /// </summary>
        internal static ReturnCode ReadParameter(
            Port MyPort,
            Login MyLogin,
            NumOrStr readType,
            ApciDb.ParameterStruct pParameterStruct,
            ref ComProps pInComStruct,
            object resultValue,
            out uint pulTime,
            Fingerprint pFingerPrintStruct,
            bool isExternalCall)
        {
            pulTime = 0;

            if (MyPort == null)
                return ReturnCode.ComDllNotLoaded;

            // Internal callers pass an already descrambled descriptor, which this wrapper uses as
            // is; external calls replace it with the validated copy below.
            ApciDbPorted.DescrambledParameterStruct param = new ApciDbPorted.DescrambledParameterStruct(pParameterStruct);
            if (isExternalCall)
            {
                ReturnCode discrambleResult = DescrambleAndValidate(pParameterStruct, out param, readType, RwAccess.Read);
                if (discrambleResult != ReturnCode.Success)
                    return discrambleResult;
            }
            // MyCache is used here without a null check, so InitCache or DestroyCache must have
            // run before any read.
            var cacheON = MyCache.IsCacheOn(param.uchMIDNumber);
            var result = false;
            // Holds 16384 bytes, which leaves room for a cached read length larger than the
            // parameter itself.
            byte[] data = new byte[bufferSize * 4];
            ushort cacheReadDataLength = 0;
            if (isExternalCall & cacheON)
            {
                // On a hit the cache fills data and returns true. On a miss, cacheReadDataLength
                // may still come back nonzero, and the ECU read then uses that length instead of
                // the parameter's own.
                result = MyCache.GetDataAndOrLength(param, out cacheReadDataLength, data);
            }

            ushort dataLength = CalculateDataLength(param);
            if (cacheReadDataLength == 0)
            {
                cacheReadDataLength = dataLength;
            }

            if (!result)
            {
                var repeat = true;
                while (repeat)
                {
                    // Repeats at most once, and only to shrink the request. If the ECU denies a
                    // read longer than the parameter, the read is retried with the parameter's own
                    // length; a second denial or any other error is returned.
                    ReturnCode retrieveReturnCode = RetrieveParameter(MyPort, MyLogin, param, pInComStruct, cacheReadDataLength, data, out pulTime, pFingerPrintStruct);
                    if (retrieveReturnCode == ReturnCode.Success)
                    {
                        repeat = false;
                    }
                    else if (retrieveReturnCode == ReturnCode.ErrorDenied && cacheReadDataLength > dataLength)
                    {
                        cacheReadDataLength = dataLength;
                    }
                    else
                    {
                        return retrieveReturnCode;
                    }
                }

                if (isExternalCall & cacheON)
                {
                    // Stores the cacheReadDataLength bytes just read for this descriptor; this
                    // happens only after a fresh ECU read.
                    MyCache.AddData(param, cacheReadDataLength, data);
                }
            }

            // Decoding always covers dataLength bytes from the start of data, even when more were
            // read for the cache. For example, 16 bytes with bDataSize 2 fill resultValue[0]
            // through [7].
            if (readType == NumOrStr.Numeric)
            {
                ushort i = 0;
                for (ushort j = 0; j < dataLength; j += param.bDataSize)
                {
                    byte[] puchDataArray = new byte[param.bDataSize];
                    Array.Copy(data, j, puchDataArray, 0, param.bDataSize);
                    double pdValue;
                    GetValueFromArray(param, puchDataArray, out pdValue);
                    ((double[])resultValue)[i] = pdValue;
                    i++;
                }
            }
            else
            {
                // Each byte becomes the char with the same code, one character per byte.
                for (int i = 0; i < dataLength; i++)
                {
                    ((StringBuilder)resultValue).Append((char)data[i]);
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Sizes the 4 * 4096 byte read buffer in ReadParameter and the 4096-element old-value
        /// array in WriteNumericParameter.
        /// </summary>
        private const ushort bufferSize = 4096;

        /// <summary>
        /// Logs into the ECU for reading, then fetches usDataLength bytes into puchBuffer in
        /// requests of up to 15 bytes. The request form and expected reply depend on the memory
        /// type. Each request is retried on communication error or timeout, and the reply must be
        /// exactly 5 plus the chunk size; its bytes from index 5 are copied to the chunk's offset.
        /// A memory-access-failed reply returns ErrorDenied, which ReadParameter uses to retry with
        /// a shorter length.
        /// </summary>
        internal static ReturnCode RetrieveParameter(
            Port MyPort,
            Login MyLogin,
            ApciDbPorted.DescrambledParameterStruct pParameterStruct,
            ComProps pComStruct,
            ushort usDataLength,
            byte[] puchBuffer,
            out uint pulTime,
            Fingerprint pFingerPrintStruct)
        {
            pulTime = 0;
            // numberOfRetries is incremented on pLocalComStruct, the value handed to LoginECU,
            // unless it is already 0xFF.
            ComProps pLocalComStruct = pComStruct;
            if (pLocalComStruct.numberOfRetries != 0xFF)
            {
                pLocalComStruct.numberOfRetries++;
            }

            ReturnCode returnReturnCode;
            byte memoryType;
            // EEPROM uses the read/write password bytes with no fingerprint. The serial area uses
            // the AciSpace type with the read password bytes. Every other area uses MemoryAreaRead
            // with the read password and the caller's fingerprint.
            if (pParameterStruct.bAreaNumber == ((byte)ApciDbPorted.ParameterAccess.AreaNumberEEPROM))
            {
                memoryType = (byte)ApciDbPorted.MemoryType.EEPROM;

                returnReturnCode = MyLogin.LoginECU(
                    pParameterStruct.uchMIDNumber,
                    memoryType,
                    pParameterStruct.bAreaNumber,
                    pParameterStruct.uchPWReadWriteHighByte,
                    pParameterStruct.uchPWReadWriteLowByte,
                    pLocalComStruct, null, null);
            }
            else if (pParameterStruct.bAreaNumber == ((byte)ApciDbPorted.ParameterAccess.AreaNumberSerial))

            {
                memoryType = (byte)ApciDbPorted.MemoryType.AciSpace;

                returnReturnCode = MyLogin.LoginECU(
                    pParameterStruct.uchMIDNumber,
                    memoryType,
                    pParameterStruct.bAreaNumber,
                    pParameterStruct.uchPWReadHighByte,
                    pParameterStruct.uchPWReadLowByte,
                    pLocalComStruct, null, null);
            }
            else
            {
                memoryType = (byte)ApciDbPorted.MemoryType.MemoryAreaRead;

                returnReturnCode = MyLogin.LoginECU(
                    pParameterStruct.uchMIDNumber,
                    memoryType,
                    pParameterStruct.bAreaNumber,
                    pParameterStruct.uchPWReadHighByte,
                    pParameterStruct.uchPWReadLowByte,
                    pLocalComStruct, null, pFingerPrintStruct);
            }

            // A failed login returns its code before any data request is sent.
            if (returnReturnCode != ReturnCode.Success)
            {
                pulTime = 0;
                return returnReturnCode;
            }

            // Slot 0 always matches the memory-access-failed reply; slot 1 is overwritten for each
            // chunk with the success reply that the chosen request type produces.
            MailboxFilter[] expectedMessages = new MailboxFilter[] {
                new MailboxFilter(pParameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciProperties.MessageIdMemoryAccessFailed), ((ushort)ApciProperties.MessageReservedSam)),
                new MailboxFilter((ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0)
            };

            byte additionalMessageOffset = 0;
            byte[] messageBody = null;

            // i is a ushort offset into the data, so 40 bytes are fetched as 15, 15 and 10.
            for (ushort i = 0; i < usDataLength; i += 15)
            {
                byte messageLength;
                if (i + 15 <= usDataLength)
                {
                    messageLength = 15;
                }
                else
                {
                    messageLength = (byte)(usDataLength - i);
                }

                int address = pParameterStruct.lAddress + i;

                switch (memoryType)
                {
                    case ((byte)ApciDbPorted.MemoryType.EEPROM):
                        // EEPROM reads are split at 0xFFFF like writes. Starting at 0xFFF5 with 15
                        // bytes would end at 0x10003, so 4 bytes are cut and 11 are requested with
                        // the 16-bit read.
                        if ((address <= 65535) && (address + messageLength - 1 > 65535))
                        {
                            additionalMessageOffset = (byte)(address + messageLength - 1 - 65535);
                            messageLength -= additionalMessageOffset;
                        }
                        else
                        {
                            additionalMessageOffset = 0;
                        }

                        // Requests ending at or below 0xFFFF use the 16-bit NV read with an
                        // eight-byte body; the rest use the extended read with a three-byte
                        // address.
                        if (address + messageLength - 1 <= 65535)
                        {
                            expectedMessages[1] = new MailboxFilter(pParameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciProperties.MsgIdNvDataSuccessfullyRead), ((ushort)ApciProperties.MessageReservedSam));
                            messageBody = new byte[8];
                            messageBody[0] = Defines.PCMD_TESTER;
                            messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                            messageBody[2] = pParameterStruct.uchMIDNumber;
                            messageBody[3] = (byte)(4);
                            messageBody[4] = ((int)ApciDbPorted.MessageId.ReadNVArea);
                            messageBody[5] = messageLength;
                            messageBody[6] = (byte)((address & 0xFF00) >> 8);
                            messageBody[7] = (byte)(address & 0xFF);
                        }
                        else
                        {
                            expectedMessages[1] = new MailboxFilter(pParameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciProperties.MsgIdExtNvDataSuccessfullyRead), ((ushort)ApciProperties.MessageReservedSam));
                            messageBody = new byte[9];
                            messageBody[0] = Defines.PCMD_TESTER;
                            messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                            messageBody[2] = pParameterStruct.uchMIDNumber;
                            messageBody[3] = 5;
                            messageBody[4] = ((int)ApciDbPorted.MessageId.ReadExtMemArea);
                            messageBody[5] = messageLength;
                            messageBody[6] = (byte)((address & 0xFF0000) >> 16);
                            messageBody[7] = (byte)((address & 0xFF00) >> 8);
                            messageBody[8] = (byte)(address & 0xFF);
                        }
                        break;

                    // The serial area always uses the extended read with a 24-bit address and is
                    // never split at 0xFFFF.
                    case ((byte)ApciDbPorted.MemoryType.AciSpace):
                        additionalMessageOffset = 0;
                        expectedMessages[1] = new MailboxFilter(pParameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciProperties.MsgIdExtNvDataSuccessfullyRead), ((ushort)ApciProperties.MessageReservedSam));
                        messageBody = new byte[9];
                        messageBody[0] = Defines.PCMD_TESTER;
                        messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                        messageBody[2] = pParameterStruct.uchMIDNumber;
                        messageBody[3] = 5;
                        messageBody[4] = ((int)ApciDbPorted.MessageId.ReadExtMemArea);
                        messageBody[5] = messageLength;
                        messageBody[6] = (byte)((address & 0xFF0000) >> 16);
                        messageBody[7] = (byte)((address & 0xFF00) >> 8);
                        messageBody[8] = (byte)(address & 0xFF);
                        break;

                    // Plain memory-area reads use the 16-bit address form; address bits above
                    // 0xFFFF are not sent.
                    case ((byte)ApciDbPorted.MemoryType.MemoryAreaRead):
                        additionalMessageOffset = 0;
                        expectedMessages[1] = new MailboxFilter(pParameterStruct.uchMIDNumber, ((ushort)(byte)ApciProperties.Eks_Ecu_Device),((ushort)(byte)ApciProperties.J1939_Ext_Prop_B_PDU1), ((ushort)(byte)ApciDbPorted.MemoryMessageId.MemoryAreaDataReadSuccessfully), ((ushort)ApciProperties.MessageReservedSam));
                        messageBody = new byte[8];
                        messageBody[0] = Defines.PCMD_TESTER;
                        messageBody[1] = ((int)ApciProperties.MessageAddressing.MessageToECU);
                        messageBody[2] = pParameterStruct.uchMIDNumber;
                        messageBody[3] = 4;
                        messageBody[4] = ((int)ApciDbPorted.MessageId.ReadMemArea);
                        messageBody[5] = messageLength;
                        messageBody[6] = (byte)((address & 0xFF00) >> 8);
                        messageBody[7] = (byte)(address & 0xFF);
                        break;

                    default:
                        break;
                }

                J1587SendMessage message = new J1587SendMessage(messageBody, 1);
                returnReturnCode = ReturnCode.DllCommunicationError;

                // Allows one more attempt than the configured retries, taken from pComStruct.
                byte numberOfRetries = (byte)(pComStruct.numberOfRetries + 1);
                J1587ReceiveMessage receiveMessage = null;

                var expectedMessageFilters =
                    expectedMessages
                    .Select(f => f.filter)
                    .ToArray();

                while ((returnReturnCode == ReturnCode.DllCommunicationError || returnReturnCode == ReturnCode.TransmittedMessageTimeout) && numberOfRetries > 0)
                {
                    returnReturnCode = MyPort.SendReceive(message, pComStruct.sendTimeout, expectedMessageFilters, 0x02, pComStruct.receiveTimeout, out receiveMessage);
                    numberOfRetries--;
                }

                if (returnReturnCode == ReturnCode.Success)
                {
                    // A successful send without a reply object is treated as an unexpected reply.
                    if (receiveMessage == null)
                    {
                        return ReturnCode.ReceivedUnexpectedMessageFromECU;
                    }

                    byte messageId = receiveMessage.Message[4];
                    switch (messageId)
                    {
                        case ((int)ApciDbPorted.MemoryMessageId.MemoryAreaDataReadSuccessfully):
                        case ApciProperties.MsgIdNvDataSuccessfullyRead:
                        case ApciProperties.MsgIdExtNvDataSuccessfullyRead:
                            // A successful reply must have five header bytes followed by exactly
                            // the requested bytes; any other length aborts with
                            // ReceivedMessageLengthWrong.
                            if (receiveMessage.Length != 5 + messageLength)
                            {
                                return ReturnCode.ReceivedMessageLengthWrong;
                            }

                            Array.Copy(receiveMessage.Message, 5, puchBuffer, i, messageLength);

                            if (i == 0)
                            {
                                // Only the first chunk's timestamp is reported through pulTime.
                                pulTime = receiveMessage.TimeStamp;
                            }

                            break;

                        case ApciProperties.MessageIdMemoryAccessFailed:
                            return ReturnCode.ErrorDenied;

                        default:
                            log.Error("M2006 C0001:{0}", receiveMessage?.Message[4] ?? 0);
                            return ReturnCode.ReceivedUnexpectedMessageFromECU;
                    }
                }
                else
                {
                    return returnReturnCode;
                }

                if (additionalMessageOffset != 0)
                {
                    // After a cut chunk, i is moved back so the next request starts right after
                    // the bytes received. With i 0 and 11 bytes read, 0 - 15 + 11 wraps as a
                    // ushort, and the loop's += 15 wraps it back to 11.
                    i = (ushort)(i - 15 + messageLength);
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Writes numeric values to a parameter. It descrambles and validates for a numeric write
        /// and logs in. For a plain memory area it also reads the current values, then encodes and
        /// writes the new ones, and finally patches the checksum from the old and new bytes.
        /// Validation always runs here, so param must be the raw scrambled descriptor, and value
        /// needs one entry per element.
        /// </summary>
        internal static ReturnCode WriteNumericParameter(
            Port MyPort,
            Login MyLogin,
            ApciDb.ParameterStruct param,
            ref ComProps comStruct,
            ref double[] value,
            Fingerprint newFingerPrint,
            out Fingerprint oldFingerPrint)
        {
            oldFingerPrint = new Fingerprint();

            if (MyPort == null)
                return ReturnCode.ComDllNotLoaded;

            // The retry count is incremented as in RetrieveParameter, and localComStruct is what
            // the login, reads, write and checksum update receive.
            ComProps localComStruct = comStruct;
            if (localComStruct.numberOfRetries != 0xFF)
            {
                localComStruct.numberOfRetries++;
            }

            ReturnCode result;
            ApciDbPorted.DescrambledParameterStruct parameterStruct;
            result = DescrambleAndValidate(param, out parameterStruct, NumOrStr.Numeric, RwAccess.Write);
            if (result != ReturnCode.Success)
                return result;

            result = LoginEcu(MyLogin, parameterStruct, localComStruct, newFingerPrint, oldFingerPrint, out byte memoryType, out byte maxMessageLength);
            if (result != ReturnCode.Success)
                return result;

            // Old values are needed only for the checksum update, which applies only to plain
            // memory areas; EEPROM writes skip both.
            double[] oldValue = new double[bufferSize];
            if (memoryType == (byte)ApciDbPorted.MemoryType.MemoryArea)
            {
                // This internal read bypasses the cache, so the checksum is patched from what the
                // ECU currently holds.
                result = ReadNumericParameterInternal(MyPort, MyLogin, parameterStruct, ref localComStruct, oldValue);
                if (result != ReturnCode.Success)
                {
                    return result;
                }
            }

            byte[] data = GetArrayFromValue(parameterStruct, value);

            result = WriteData(MyPort, memoryType, maxMessageLength, data, localComStruct, parameterStruct);

            if (result != ReturnCode.Success)
            {
                return result;
            }

            if (memoryType == (byte)ApciDbPorted.MemoryType.MemoryArea)
            {
                // Turns the old values back into bytes with the same encoding, so the old and new
                // arrays line up position by position in UpdateChecksum.
                byte[] oldBytes = GetArrayFromValue(parameterStruct, oldValue);
                result = UpdateChecksum(MyPort, MyLogin, oldBytes, data, localComStruct, parameterStruct, newFingerPrint);
                if (result != ReturnCode.Success)
                {
                    return result;
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Numeric counterpart of ReadStringParameterInternal: no validation, no cache, and the
        /// timestamp is discarded; dValue needs room for every element.
        /// </summary>
        private static ReturnCode ReadNumericParameterInternal(
            Port MyPort,
            Login MyLogin,
            ApciDbPorted.DescrambledParameterStruct param,
            ref ComProps comStruct,
            double[] dValue)
        {
            Fingerprint fingerPrint = new Fingerprint();
            uint pulTime;
            return
                ReadParameter(MyPort, MyLogin, NumOrStr.Numeric, param, ref comStruct, dValue, pulTime: out pulTime, fingerPrint, false);
        }

        /// <summary>
        /// Writes a string with no validation, old-value read or checksum update, by passing
        /// isExternalCall false; UpdateChecksum uses it to store the new checksum bytes.
        /// </summary>
        private static ReturnCode WriteStringParameterInternal(
            Port MyPort,
            Login MyLogin,
            ApciDb.ParameterStruct parameterStruct,
            ref ComProps comStruct,
            StringBuilder sValue,
            Fingerprint newFingerPrint)
        {
            Fingerprint oldfingerPrint;
            return WriteStringParameter(
                MyPort,
                MyLogin,
                parameterStruct,
                ref comStruct,
                sValue,
                newFingerPrint,
                out oldfingerPrint,
                false);
        }

        /// <summary>
        /// Writes a string parameter. External calls descramble and validate for a string write; on
        /// a plain memory area they also read the old string first and patch the checksum
        /// afterwards. Internal calls use parameterStruct as given and only log in and write.
        /// </summary>
        internal static ReturnCode WriteStringParameter(
            Port MyPort,
            Login MyLogin,
            ApciDb.ParameterStruct parameterStruct,
            ref ComProps comStruct,
            StringBuilder sValue,
            Fingerprint newFingerPrint,
            out Fingerprint oldFingerPrint,
            bool isExternalCall)
        {
            oldFingerPrint = new Fingerprint();

            if (MyPort == null)
                return ReturnCode.ComDllNotLoaded;

            ComProps localComStruct = comStruct;
            if (localComStruct.numberOfRetries != 0xFF)
            {
                localComStruct.numberOfRetries++;
            }

            ApciDbPorted.DescrambledParameterStruct validatedStruct = new ApciDbPorted.DescrambledParameterStruct(parameterStruct);
            if (isExternalCall)
            {
                ReturnCode result = DescrambleAndValidate(parameterStruct, out validatedStruct, NumOrStr.String, RwAccess.Write);
                if (result != ReturnCode.Success)
                    return result;
            }

            ReturnCode returnReturnCode = LoginEcu(
                MyLogin,
                validatedStruct,
                localComStruct,
                newFingerPrint,
                oldFingerPrint,
                out byte memoryType,
                out byte maxMessageLength);
            if (returnReturnCode != ReturnCode.Success)
                return returnReturnCode;

            StringBuilder sValueOld = new StringBuilder(256);
            // Only external writes to a plain memory area read the old value, which the checksum
            // update below needs.
            if (memoryType == (byte)ApciDbPorted.MemoryType.MemoryArea & isExternalCall)
            {
                returnReturnCode = ReadStringParameterInternal(MyPort, MyLogin, validatedStruct, ref localComStruct, sValueOld);
                if (returnReturnCode != ReturnCode.Success)
                {
                    return returnReturnCode;
                }
            }

            // The converted bytes must cover CalculateDataLength of the descriptor, since
            // WriteData copies that many bytes from them.
            byte[] data = Extensions.ToLatin1ByteArray(sValue);

            returnReturnCode = WriteData(MyPort, memoryType, maxMessageLength, data, localComStruct, validatedStruct);

            if (returnReturnCode != ReturnCode.Success)
            {
                return returnReturnCode;
            }

            // This branch is false for the internal checksum write issued from UpdateChecksum, so
            // that chain ends there.
            if (memoryType == (byte)ApciDbPorted.MemoryType.MemoryArea & isExternalCall)
            {
                returnReturnCode = UpdateChecksum(
                    MyPort,
                    MyLogin,
                    Extensions.ToLatin1ByteArray(sValueOld),
                    data,
                    localComStruct,
                    validatedStruct,
                    newFingerPrint);
                if (returnReturnCode != ReturnCode.Success)
                {
                    return returnReturnCode;
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Applies cache properties for one MID. It needs an existing cache and the cache
        /// authorization flag. Only uchMethod 0 with uchFrameSize 21 is accepted; anything else
        /// gives AccessDeniedParamDblOffFail.
        /// </summary>
        internal static ReturnCode SetCacheProperties(byte mid, CacheProperties cachePropertiesStruct)
        {
            if (MyCache == null)
            {
                return ReturnCode.ComDllNotLoaded;
            }

            if (!Authorization.ENABLE_PARAMETER_CACHE)
            {
                return ReturnCode.DisabledInApci;
            }

            if (cachePropertiesStruct.uchMethod != 0 || cachePropertiesStruct.uchFrameSize != 21)
            {
                return ReturnCode.AccessDeniedParamDblOffFail;
            }
            MyCache.SetProperties(mid, cachePropertiesStruct);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Sets the cache mode for one MID after the same cache and authorization checks; only
        /// modes 0 and 1 are accepted.
        /// </summary>
        internal static ReturnCode SetCacheMode(byte mid, byte mode)
        {
            if (MyCache == null)
            {
                return ReturnCode.ComDllNotLoaded;
            }

            if (!Authorization.ENABLE_PARAMETER_CACHE)
            {
                return ReturnCode.DisabledInApci;
            }

            if (mode != 0 && mode != 1)
            {
                return ReturnCode.AccessDeniedParamDblOffFail;
            }

            MyCache.SetMode(mid, mode);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Forwards to MyCache.Clear for one MID after the cache-exists and authorization checks.
        /// </summary>
        internal static ReturnCode ClearCache(byte mid)
        {
            if (MyCache == null)
            {
                return ReturnCode.ComDllNotLoaded;
            }

            if (!Authorization.ENABLE_PARAMETER_CACHE)
            {
                return ReturnCode.DisabledInApci;
            }

            MyCache.Clear(mid);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Forwards to MyCache.Free for one MID under the same two checks.
        /// </summary>
        internal static ReturnCode FreeCache(byte mid)
        {
            if (MyCache == null)
            {
                return ReturnCode.ComDllNotLoaded;
            }

            if (!Authorization.ENABLE_PARAMETER_CACHE)
            {
                return ReturnCode.DisabledInApci;
            }

            MyCache.Free(mid);
            return ReturnCode.Success;
        }
        /// <summary>
        /// Stores a new ParameterCache in MyCache without disposing any existing one, unlike
        /// DestroyCache, and always returns true; one of the two must run before ReadParameter.
        /// </summary>
        public static bool InitCache()
        {

            MyCache = new ParameterCache();
            return true;
        }
    }
}
