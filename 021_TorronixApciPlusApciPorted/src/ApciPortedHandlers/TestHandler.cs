/*
 * Routes diagnostic test requests (execute test, read test result, raw data exchange, control
 * output, read input status, soft reset) for one J1587 module address to the bus through a Port. A
 * process-wide mode table keyed by module address and mode code decides the path for each call.
 * With APCI_CODE_WABCO set, requests are turned into fixed command sequences sent without a login.
 * Otherwise the caller logs in through Login with passwords taken from TestInfo and sends one
 * request. With APCI_CODE_OFF_VEHICLE_TEST set, the 0x6f header byte replaces PCMD_TESTER and the
 * login uses the raw buffer bytes. Every bus exchange goes through SendRecieve, whose retry loop
 * is why callers add one to numberOfRetries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Tea2;
using Fingerprint = Torronix.ApciPlus.ApciWrapper.Apci.Fingerprint;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciPorted.Communication;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    /// <summary>
    /// Each public entry point checks for a null Port and then its Authorization flag before
    /// touching the bus or the mode table. Out parameters are assigned first, so every early return
    /// still hands back a 256-byte zeroed buffer with length 0.
    /// </summary>
    internal static class TestHandler
    {
        /// <summary>
        /// Mode table indexed [mid, code]. Both indexes are Byte, so any value from 0 to 255 is in
        /// range. It is static, so one setting applies to every Port and Login in the process until
        /// SetModeForCode changes it or ResetAllCodes clears it.
        /// </summary>
        private static readonly Boolean[,] BModeForCodeList = new Boolean[256, 256];
        private static readonly PrivateLog log = new PrivateLog(typeof(TestHandler));

        /// <summary>
        /// In APCI_CODE_WABCO mode, selector puchInData[0] is mapped to a fixed command sequence,
        /// and only puchResponseCode is filled. The output buffer stays zeroed with length 0. In
        /// every other mode, the call logs in and sends RESID_EXECUTE_TEST with the input bytes.
        /// The output buffer and length then come from the module's reply.
        /// </summary>
        internal static ReturnCode ExecuteTest( Port myPort,
                                                Login myLogin, 
                                                Byte mid, 
                                                ref ComProps pInComStruct, 
                                                TestInfo pTestInfo, 
                                                Fingerprint pInFingerPrintStruct, 
                                                Byte[] puchInData, 
                                                Byte uchInDataLength, 
                                                out Byte puchResponseCode, 
                                                out Byte[] puchOutData, 
                                                out Byte puchOutDataLength)
        {
            // Defaults returned on the null-port and no-permission paths. Both downstream paths
            // overwrite puchResponseCode.
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            puchOutDataLength = 0;
            puchOutData= new Byte[256];

            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_TEST_EXECUTE_TEST == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            ComProps wComPropStruct = pInComStruct;

            // SendRecieve makes at most numberOfRetries attempts, so adding one makes the
            // configured value count retries after a first try. For example, 2 becomes 3 attempts.
            // The value is capped at 0xff because incrementing a byte at 0xff wraps to 0, and 0
            // would mean no attempt at all.
            if (wComPropStruct.numberOfRetries != 0xff)
            {
                wComPropStruct.numberOfRetries++;
            }

            // In this mode no login is done and the TestInfo data is not used.
            if (BModeForCodeList[mid, ApciDbPorted.APCI_CODE_WABCO])
            {
                return WabcoExecuteTest(myPort, mid, wComPropStruct, pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode);
            }

            return SendReceiveTestCommand(myLogin, myPort, Defines.RESID_EXECUTE_TEST, mid, wComPropStruct, pTestInfo, pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode, out puchOutData, out puchOutDataLength);
        }

        /// <summary>
        /// In APCI_CODE_WABCO mode this returns ERROR_OK without sending anything, leaving
        /// puchResponseCode at RESPONSE_COMMAND_UNSUPPORTED and the output empty. In other modes it
        /// logs in and sends RESID_GET_TEST_RESULT with no payload, so the length byte in the
        /// request is 1.
        /// </summary>
        internal static ReturnCode GetTestResult( Port myPort, 
                                                  Login myLogin, 
                                                  Byte mid, 
                                                  ref ComProps pInComStruct,  
                                                  TestInfo pTestInfo, 
                                                  Fingerprint pInFingerPrintStruct, 
                                                  out Byte puchResponseCode, 
                                                  out Byte[] puchOutData, 
                                                  out Byte puchOutDataLength)
        {
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            puchOutDataLength = 0;
            puchOutData = new Byte[256];

            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_TEST_GET_TEST_RESULT == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            ComProps wComPropStruct = pInComStruct;

            if (wComPropStruct.numberOfRetries != 0xff)
            {
                wComPropStruct.numberOfRetries++;
            }

            if (BModeForCodeList[mid, ApciDbPorted.APCI_CODE_WABCO])
            {
                return ReturnCode.ERROR_OK ;
            }

            return SendReceiveTestCommand(myLogin, myPort, Defines.RESID_GET_TEST_RESULT, mid, wComPropStruct, pTestInfo, pInFingerPrintStruct, null, 0, out puchResponseCode, out puchOutData, out puchOutDataLength);
        }

        /// <summary>
        /// Sends caller bytes behind PCMD_APCI_IN_DATA_RESPONSE_REQUEST and returns the bytes that
        /// follow the acknowledgement. There is no login step and no response code. It is gated by
        /// the same ENABLE_TEST_EXECUTE_TEST flag as ExecuteTest.
        /// </summary>
        internal static ReturnCode ExchangeData(Port myPort, Byte mid, ref ComProps pInComStruct, Byte[]? puchInData, Byte uchInDataLength, out Byte[]? puchOutData, out Byte puchOutDataLength)
        {
            puchOutData = new Byte[256];
            puchOutDataLength = 0;

            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_TEST_EXECUTE_TEST == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            // A positive length with a null array is rejected. So is any length over
            // MAX_EXCHANGE_DATA_IN_DATA_LENGTH. A length of 0 with a null array is accepted and
            // sends the request with no payload.
            if (((uchInDataLength > 0) && (null == puchInData)) || uchInDataLength > Defines.MAX_EXCHANGE_DATA_IN_DATA_LENGTH)
            {
                return ReturnCode.ERROR_INVALID_PARAMETER;
            }


            Byte wTestResultPCMD = Defines.PCMD_TESTER ; 
            // Off-vehicle mode uses 0x6f as the first byte of the request, and the same value is
            // expected in the reply filters.
            if (BModeForCodeList[mid, ApciDbPorted.APCI_CODE_OFF_VEHICLE_TEST])
            {
                wTestResultPCMD = 0x6f;
            }

            // The two filters accept only replies from mid to BID_ACTECU that carry the chosen
            // header byte. The reply must be either PCMD_ACK_F1 or PCMD_NAK.
            MailboxFilter[] wFilter = new MailboxFilter[2] { new MailboxFilter(mid, Defines.BID_ACTECU, wTestResultPCMD, Defines.PCMD_ACK_F1, Defines.J1587_INTERMESSAGE_TIMEOUT), new MailboxFilter(mid, Defines.BID_ACTECU, wTestResultPCMD, Defines.PCMD_NAK, Defines.J1587_INTERMESSAGE_TIMEOUT) };
            // Request layout: header byte, BID_ACTECU, mid, a count byte, then
            // PCMD_APCI_IN_DATA_RESPONSE_REQUEST and the payload. The count covers the command
            // byte plus the payload, so 3 payload bytes give a count of 4.
            List<byte> wMsg = new List<byte>()
            {
                wTestResultPCMD,
                Defines.BID_ACTECU,
                mid,
                (byte)(uchInDataLength + 1),
                Defines.PCMD_APCI_IN_DATA_RESPONSE_REQUEST
            };

            if (uchInDataLength > 0)
            {
                // Only the first uchInDataLength bytes are taken, so a longer array is cut to the
                // declared length.
                wMsg.AddRange((puchInData ?? throw new ArgumentNullException(nameof(puchInData))).Take(uchInDataLength));
            }

            J1587SendMessage wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);

            // The retry count is adjusted locally here rather than on a copy of the ComProps. This
            // follows the same rule of one extra attempt, capped at 255.
            byte wNumberOfRetries = pInComStruct.numberOfRetries;
            if (pInComStruct.numberOfRetries != 255) wNumberOfRetries++;
            ReturnCode wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, wNumberOfRetries, wFilter);

            if (wRet == ReturnCode.ERROR_OK)
            {
                // Index 4 of a reply holds the command byte, matching the layout of the request.
                switch (wOutMsg.Message[4])
                {
                    case Defines.PCMD_ACK_F1:
                        {
                            // A valid reply is four header bytes plus the count in Message[3]. For
                            // example, a count of 3 requires a total Length of 7.
                            if (wOutMsg.Length != wOutMsg.Message[3] + 4)
                            {
                                return ReturnCode.ERROR_INVALID_LENGTH;
                            }
                            // The count includes the ACK byte itself, so data is the count minus
                            // one, starting at index 5. With a count of 3, bytes 5 and 6 are
                            // copied and puchOutDataLength becomes 2. A count of 1 gives an empty
                            // result with ERROR_OK.
                            int iCount = wOutMsg.Message[3] - 1;
                            if (iCount > 0)
                            {
                                if (iCount > Defines.MAX_EXCHANGE_DATA_OUT_DATA_LENGTH)
                                {
                                    return ReturnCode.ERROR_INVALID_RESPONSE;
                                }
                                Array.Copy(wOutMsg.Message.Skip(5).ToArray(), puchOutData, iCount);
                            }
                            puchOutDataLength = (Byte)iCount;
                            break;
                        }
                    case Defines.PCMD_NAK:
                        {
                            return ReturnCode.ERROR_PCMD_NAK;
                        }
                    default:
                        {
                            // The unexpected command byte is logged. Message[4] was already read
                            // by the switch, so it is present.
                            log.Error("M2079 C0001:{0}", wOutMsg.Message.ElementAtOrDefault(4));
                            return ReturnCode.ERROR;
                        }
                }
            }

            return wRet;
        }

        /// <summary>
        /// Outside APCI_CODE_WABCO mode, the call logs in and sends RESID_CONTROL_OUTPUT with the
        /// input bytes. In that mode, WabcoControlOutput maps puchInData[0] to a single fixed
        /// output command, and no output data is returned.
        /// </summary>
        internal static ReturnCode ControlOutput( Port myPort, 
                                                  Login myLogin, 
                                                  Byte mid, 
                                                  ref ComProps pInComStruct,  
                                                  TestInfo pTestInfo,             
                                                  Fingerprint pInFingerPrintStruct, 
                                                  Byte[]? puchInData, 
                                                  Byte uchInDataLength, 
                                                  out Byte puchResponseCode, 
                                                  out Byte[] puchOutData, 
                                                  out Byte puchOutDataLength)
        {
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            puchOutDataLength = 0;
            puchOutData = new Byte[256];

            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_TEST_CONTROL_OUTPUT == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            ComProps wComPropStruct = pInComStruct;

            if (wComPropStruct.numberOfRetries != 0xff)
            {
                wComPropStruct.numberOfRetries++;
            }

            if (!BModeForCodeList[mid, ApciDbPorted.APCI_CODE_WABCO])
            {
                return SendReceiveTestCommand( myLogin, myPort, Defines.RESID_CONTROL_OUTPUT, mid, wComPropStruct, pTestInfo, pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode, out puchOutData, out puchOutDataLength);
            }

            // The Wabco path returns no data, so the length is reset here and the zeroed buffer
            // from the start is left in place.
            puchOutDataLength = 0;
            return WabcoControlOutput(myPort, mid, wComPropStruct, puchInData, uchInDataLength, out puchResponseCode);
        }

        /// <summary>
        /// Outside APCI_CODE_WABCO mode, the call logs in and sends RESID_GET_STATUS_INPUT. In that
        /// mode, WabcoGetStatusInput maps a one-byte selector to a fixed read request. It returns 2
        /// or 4 raw reply bytes, depending on the selector.
        /// </summary>
        internal static ReturnCode GetStatusInput(  Port myPort, 
                                                    Login myLogin, 
                                                    Byte mid,
                                                    ref ComProps pInComStruct,  
                                                    TestInfo pTestInfo,        
                                                    Fingerprint pInFingerPrintStruct,       
                                                    Byte[]? puchInData, 
                                                    Byte uchInDataLength, 
                                                    out Byte puchResponseCode, 
                                                    out Byte[] puchOutData, 
                                                    out Byte puchOutDataLength)
        {
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            puchOutDataLength = 0;
            puchOutData = new Byte[256];

            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_TEST_GET_STATUS_INPUT == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            ComProps wComPropStruct = pInComStruct;

            if (wComPropStruct.numberOfRetries != 0xff)
            {
                wComPropStruct.numberOfRetries++;
            }

            if (!BModeForCodeList[mid, ApciDbPorted.APCI_CODE_WABCO])
            {
                return SendReceiveTestCommand(myLogin, myPort, Defines.RESID_GET_STATUS_INPUT, mid, wComPropStruct, pTestInfo, pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode, out puchOutData, out puchOutDataLength);
            }

            return WabcoGetStatusInput(myPort, mid, wComPropStruct, puchInData, uchInDataLength, out puchResponseCode, out puchOutData, out puchOutDataLength);
        }

        /// <summary>
        /// Records whether code is on for mid in the shared table. Any nonzero mode turns it on and
        /// 0 turns it off. The port is only null-checked and is not used to send anything.
        /// </summary>
        internal static ReturnCode SetModeForCode(Port myPort,  Byte mid, Byte code, Byte mode)
        {
            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_SET_MODE_FOR_CODE == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            // Only the two codes this class reads need an extra Authorization flag. Any other code
            // value is stored without further checks, and none of the methods here consult it.
            switch (code)
            {
                case ApciDbPorted.APCI_CODE_WABCO:
                    {
                        if (Authorization.ENABLE_APCI_CODE_WABCO == false)
                        {
                            return ReturnCode.ERROR_NO_PERMIT;
                        }
                        break;
                    }
                case ApciDbPorted.APCI_CODE_OFF_VEHICLE_TEST:
                    {
                        if (Authorization.ENABLE_APCI_CODE_OFF_VEHICLE_TEST == false)
                        {
                            return ReturnCode.ERROR_NO_PERMIT;
                        }
                        break;
                    }
            }

            BModeForCodeList[mid, code] = (mode == 0) ? false : true;

            return ReturnCode.ERROR_OK;
        }

        /// <summary>
        /// Clears every entry of the shared table for all addresses, so every later call takes the
        /// standard login path with the PCMD_TESTER header.
        /// </summary>
        internal static ReturnCode ResetAllCodes(Port myPort)
        {
            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_RESET_ALL_CODES == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            for (int i = 0; i < 256; i++)
            {
                for (int j = 0; j < 256; j++)
                {
                    BModeForCodeList[i, j] = false;
                }
            }

            return ReturnCode.ERROR_OK;
        }

        /// <summary>
        /// Logs in with the decoded test passwords, then sends PCMD_RESET with a count byte of 1.
        /// It expects a reply with command byte 0x09. A NAK becomes ERROR_PCMD_NAK, and any other
        /// command byte is logged and becomes ERROR. The table modes are not consulted here.
        /// </summary>
        internal static ReturnCode SoftReset(Port myPort, Login myLogin,  Byte mid, TestInfo pTestInfo, Fingerprint pInFingerPrintStruct, ref ComProps pInComStruct)
        {
            if (null == myPort)
            {
                return ReturnCode.ERROR_NO_COM_OBJ;
            }

            if (Authorization.ENABLE_SOFT_RESET == false)
            {
                return ReturnCode.ERROR_NO_PERMIT;
            }

            ComProps wComPropStruct = pInComStruct;

            if (wComPropStruct.numberOfRetries != 0xff)
            {
                wComPropStruct.numberOfRetries++;
            }

            byte uchTestPWHigh;
            byte uchTestPWLow;

            // A TestInfo whose check bytes do not match fails here, before any traffic.
            if (GetPasswordsFromTestInfoStruct(pTestInfo, out uchTestPWHigh, out uchTestPWLow) != 0)
            {
                return ReturnCode.ERROR_INVALID_PARAMETER;
            }

            ReturnCode wRet = myLogin.LoginECU(mid, 6, 0, uchTestPWHigh, uchTestPWLow, wComPropStruct, pInFingerPrintStruct);

            if (wRet != ReturnCode.ERROR_OK)
            {
                return wRet;
            }

            // Accepts only a PCMD_TESTER reply from mid whose command byte is 0x09 or PCMD_NAK.
            MailboxFilter[] wFilter = new MailboxFilter[2] {new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, 0x09,Defines.J1587_INTERMESSAGE_TIMEOUT),new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, Defines.PCMD_NAK,Defines.J1587_INTERMESSAGE_TIMEOUT)};
            J1587SendMessage wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, mid, 1, Defines.PCMD_RESET }, Defines.UPT);

            // The retry count comes from the incremented local copy, while both timeouts come from
            // the caller's ComProps.
            wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, wComPropStruct.numberOfRetries, wFilter);

            if (wRet != ReturnCode.ERROR_OK)
            {
                return wRet;
            }

            switch (wOutMsg.Message[4])
            {
                case 0x09:
                    {
                        // After a successful reset, the login state that myLogin records for mid
                        // is cleared.
                        myLogin.ClearLoginState(mid);
                        break;
                    }
                case Defines.PCMD_NAK:
                    {
                        return ReturnCode.ERROR_PCMD_NAK;
                    }
                default:
                    {
                        log.Error("M2037 C0001:{0}", wOutMsg.Message.ElementAtOrDefault(4));
                        return ReturnCode.ERROR;
                    }
            }

            return wRet;
        }

        /// <summary>
        /// Shared standard path: log in, send one request with the given command byte, and unpack a
        /// 0xEA reply. The caller has already added the extra attempt to
        /// pInComStruct.numberOfRetries. Off-vehicle mode changes both the login data and the
        /// header byte.
        /// </summary>
        private static ReturnCode SendReceiveTestCommand(   Login myLogin, 
                                                            Port myPort, 
                                                            Byte uchPCMD, 
                                                            Byte uchMID, 
                                                            ComProps pInComStruct,   
                                                            TestInfo pTestInfo, 
                                                            Fingerprint pInFingerPrintStruct, 
                                                            Byte[]? puchInData, 
                                                            Byte uchInDataLength, 
                                                            out Byte puchResponseCode, 
                                                            out Byte[] puchOutData, 
                                                            out Byte puchOutDataLength)
        {
            puchOutData = new byte[256];
            // 0xFF stays in puchResponseCode on every path that does not parse a 0xEA reply,
            // including login and transport failures. This replaces the
            // RESPONSE_COMMAND_UNSUPPORTED default set by the public callers.
            puchResponseCode = 0xFF;
            puchOutDataLength = 0;


            ReturnCode wRet;

            Byte uchTestPWHigh;
            Byte uchTestPWLow;

            // In off-vehicle mode, the first two buffer bytes are used as the password pair as
            // they stand, without the check done by GetPasswordsFromTestInfoStruct. The login call
            // is passed 7 instead of 6.
            if (BModeForCodeList[uchMID, ApciDbPorted.APCI_CODE_OFF_VEHICLE_TEST])
            {
                uchTestPWHigh = pTestInfo.bBuffer[0] ;
                uchTestPWLow  = pTestInfo.bBuffer[1];
                wRet = myLogin.LoginECU(uchMID, 7, 0, uchTestPWHigh, uchTestPWLow, pInComStruct, pInFingerPrintStruct);
            }
            else
            {
                if (GetPasswordsFromTestInfoStruct(pTestInfo, out uchTestPWHigh, out uchTestPWLow) != 0)
                {
                    return ReturnCode.ERROR_INVALID_PARAMETER;
                }

                wRet = myLogin.LoginECU(uchMID, 6, 0, uchTestPWHigh, uchTestPWLow, pInComStruct, pInFingerPrintStruct);
            }

            if (wRet != ReturnCode.ERROR_OK)
            {
                return wRet;
            }

            MailboxFilter[] wFilter;
            List<byte> wMsg;
            // The mode is read a second time here. Both reads come from the same shared table, so
            // a SetModeForCode call made between them on another thread could mix the two paths.
            if (BModeForCodeList[uchMID, ApciDbPorted.APCI_CODE_OFF_VEHICLE_TEST])
            {
                wFilter = new MailboxFilter[2] { new MailboxFilter(uchMID, Defines.BID_ACTECU, 0x6f, 0xEA, Defines.J1587_INTERMESSAGE_TIMEOUT), new MailboxFilter(uchMID, Defines.BID_ACTECU, 0x6f, Defines.PCMD_NAK, Defines.J1587_INTERMESSAGE_TIMEOUT) };
                
                 wMsg = new List<byte>()
                {
                    0x6f,
                    Defines.BID_ACTECU,
                    uchMID,
                    (byte)(uchInDataLength + 1),
                    uchPCMD
                };
            }
            else
            {
                wFilter = new MailboxFilter[2] { new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 0xEA, Defines.J1587_INTERMESSAGE_TIMEOUT), new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, Defines.PCMD_NAK, Defines.J1587_INTERMESSAGE_TIMEOUT) };

                 wMsg = new List<byte>()
                {
                    Defines.PCMD_TESTER,
                    Defines.BID_ACTECU,
                    uchMID,
                    (byte)(uchInDataLength + 1),
                    uchPCMD
                };
            }

            // Only the first uchInDataLength bytes are sent. The count byte in the header is one
            // more than this, to include uchPCMD.
            if (uchInDataLength != 0)
            {
                wMsg.AddRange(puchInData!.Take(uchInDataLength));
            }

            J1587SendMessage wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
            // Replies are matched on the same header byte as the request, with command byte 0xEA
            // or PCMD_NAK.
            wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, pInComStruct.numberOfRetries, wFilter.ToArray());
            puchResponseCode = 0xFF;
            puchOutDataLength = 0;

            if (wRet == ReturnCode.ERROR_OK)
            {
                switch (wOutMsg.Message[4])
                {
                    case 0xEA:
                        {
                            // The reply must be exactly four header bytes plus the count, and the
                            // count must be at least 2 so it holds the 0xEA byte and the response
                            // code. For example, a count of 4 with Length 8 gives response code
                            // Message[5] and data Message[6..7], so the output length is 2.
                            if ((wOutMsg.Length != wOutMsg.Message[3] + 4) || (wOutMsg.Message[3] < 2))
                            {
                                return ReturnCode.ERROR_INVALID_LENGTH;
                            }

                            puchResponseCode = wOutMsg.Message[5];

                            // Copies count minus two data bytes starting at index 6. A count of 2
                            // copies nothing and returns ERROR_OK with length 0.
                            Array.Copy(wOutMsg.Message.Skip(6).ToArray(), puchOutData, wOutMsg.Message[3] - 2);
                            puchOutDataLength = (byte)(wOutMsg.Message[3] - 2);
                            return ReturnCode.ERROR_OK;
                        }
                    case Defines.PCMD_NAK:
                        {
                            return ReturnCode.ERROR_PCMD_NAK;
                        }
                    default:
                        {
                            log.Error("M2037 C0001:{0}", wOutMsg.Message.ElementAtOrDefault(4));
                            return ReturnCode.ERROR;
                        }
                }
            }

            return wRet;
        }

        /// <summary>
        /// Returns 0 and the password pair when the first 20 bytes of pTestInfo.bBuffer pass two
        /// checks. Otherwise it returns 1 and both passwords are 0. The buffer must hold at least
        /// 20 bytes, or Array.Copy throws.
        /// </summary>
        private static Byte GetPasswordsFromTestInfoStruct(TestInfo pTestInfo, out Byte uchTestPWHigh, out Byte uchTestPWLow)
        {
            uchTestPWHigh = 0;
            uchTestPWLow = 0;

            Byte[] bOriginalData = new Byte[20] ;
            // The work is done on a copy, so the caller's bBuffer is not altered by the XOR pass.
            Array.Copy(pTestInfo.bBuffer, bOriginalData, 20);

            // Every byte is XORed with 0x86 first. All the later index checks and password bytes
            // refer to these unmasked values.
            for (int i = 0; i < 20; i++)
            {
                bOriginalData[i] = (byte)(bOriginalData[i] ^ 0x86);
            }

            // First check: unmasked byte 4 must equal the XOR of bytes 8, 13, 14, 2, 16, 11 and 5.
            Byte uchTest = (Byte)(bOriginalData[8] ^ bOriginalData[13] ^ bOriginalData[14] ^ bOriginalData[2] ^ bOriginalData[16] ^ bOriginalData[11] ^ bOriginalData[5]);

            if (uchTest != bOriginalData[4])
            {
                return 1;
            }

            // Second check: unmasked bytes 7 and 2 XORed together must give 0x69.
            uchTest = (Byte)(bOriginalData[7] ^ bOriginalData[2]);
            if (uchTest != 0x69)
            {
                return 1;
            }

            // The high password byte is byte 8 XORed with 0x2E and with byte 5. The low byte is
            // byte 14 XORed with 0x56 and with byte 13.
            uchTestPWHigh = bOriginalData[8];
            uchTestPWHigh = (Byte)(uchTestPWHigh ^ 0x2E);
            uchTestPWHigh = (Byte)(uchTestPWHigh ^ bOriginalData[5]);
            uchTestPWLow = bOriginalData[14];
            uchTestPWLow = (Byte)(uchTestPWLow ^ 0x56);
            uchTestPWLow = (Byte)(uchTestPWLow ^ bOriginalData[13]);
            return 0;
        }

        /// <summary>
        /// Handles ExecuteTest in APCI_CODE_WABCO mode. Selectors 1 to 6 each take exactly one
        /// input byte and run WabcoPulseProgram with address 0x01, 0x10, 0x02, 0x20, 0x04 or 0x40.
        /// Selector 10 runs a three-message exchange built on the fingerprint. Any other selector,
        /// or an empty or null input, gives ERROR_INVALID_PARAMETER.
        /// </summary>
        private static ReturnCode WabcoExecuteTest(Port myPort, Byte uchMID, ComProps pInComStruct, Fingerprint pInFingerPrintStruct, Byte[]? puchInData, Byte uchInDataLength, out Byte puchResponseCode)
        {
            // The fingerprint is read before the input is validated, so Value must have at least
            // two entries on every call, including calls that are later rejected.
            Byte fp0 = (Byte)pInFingerPrintStruct.Value[0];
            Byte fp1 = (Byte)pInFingerPrintStruct.Value[1];
            const Byte UPPERCHECKSUM = 0x22;
            const Byte LOWERCHECKSUM = 0xE1;
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;

            if ((null == puchInData) || (0 == uchInDataLength))
            {
                return ReturnCode.ERROR_INVALID_PARAMETER;
            }

            switch (puchInData[0])
            {
                case 1:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x01);

                case 2:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x10);

                case 3:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x02);

                case 4:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x20);

                case 5:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x04);

                case 6:
                    if (1 != uchInDataLength)
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
                    return WabcoPulseProgram(myPort, uchMID, pInComStruct, out puchResponseCode, 0x40);

                // Three exchanges run in order, and each must succeed before the next is sent.
                // First, the fingerprint bytes are sent and a count-7 reply supplies two bytes.
                // Next, a value computed from those bytes is sent back. Finally, command 0x23 0x2A
                // is sent. In any reply, a count of 5 stops the sequence with
                // RESPONSE_COMMAND_UNSUPPORTED and ERROR_OK.
                case 10:
                    {
                        if (1 != uchInDataLength)
                        {
                            return ReturnCode.ERROR_INVALID_PARAMETER;
                        }

                        // This path uses one filter on sender, BID_ACTECU and PCMD_TESTER, instead
                        // of the ACK/NAK pair used by the standard path.
                        MailboxFilter[] wFilter = new MailboxFilter[1] { new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 9999, 9999) };
                        J1587SendMessage wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 7, UPPERCHECKSUM, fp0, fp1 }, Defines.UPT);
                        ReturnCode wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, pInComStruct.numberOfRetries, wFilter);

                        if (wRet != ReturnCode.ERROR_OK) return wRet;
                        byte uchChecksumData_low;
                        byte uchChecksumData_high;
                        // Only the count byte of a reply is checked here. Bytes 4 and 5 of a
                        // count-7 reply are taken as the low and high halves of the value used in
                        // the next step.
                        if (wOutMsg.Message[3] == 7)
                        {
                            uchChecksumData_low = wOutMsg.Message[4];
                            uchChecksumData_high = wOutMsg.Message[5];
                        }
                        else if (wOutMsg.Message[3] == 5)
                        {
                            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                            return ReturnCode.ERROR_OK;
                        }
                        else
                        {
                            return ReturnCode.ERROR_INVALID_RESPONSE;
                        }

                        // The value is built high*256+low and truncated to 16 bits. For a reply
                        // with low 0x01 and high 0x00, the value is 1. Then 65521*(1+0xE1) =
                        // 14807746, which truncates to 0xF2C2, and XOR with 1 gives 0xF2C3. So the
                        // next message carries 0xC3 followed by 0xF2, low byte first.
                        Int16 iUnformattedResponseWords = (Int16)(((uchChecksumData_high) * 256) + (uchChecksumData_low));
                        Int16 sOutput = (Int16)((65521 * (((Int16)iUnformattedResponseWords) + LOWERCHECKSUM)) ^ (Int16)iUnformattedResponseWords);
                        // sOutput can be negative. Masking with 0xff00 after sign extension still
                        // isolates the upper byte, so the high byte is 0xF2 in the example.
                        byte uchResultLow = (byte)(sOutput & 0xff);
                        byte uchResultHigh = (byte)((sOutput & 0xff00) >> 8);
                        // The same send-message object is reused with new bytes, so its UPT
                        // setting carries over to each step.
                        wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 6, uchResultLow, uchResultHigh };
                        wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);

                        if (wRet == ReturnCode.ERROR_OK)
                        {
                            // A count of 4 lets the sequence continue. A count of 5 is reported as
                            // unsupported with ERROR_OK. Any other count is
                            // ERROR_INVALID_RESPONSE.
                            if (wOutMsg.Message[3] != 4)
                            {
                                if (wOutMsg.Message[3] == 5)
                                {
                                    puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                                    return ReturnCode.ERROR_OK;
                                }
                                return ReturnCode.ERROR_INVALID_RESPONSE;
                            }
                        }
                        else
                        {
                            return wRet;
                        }

                        // Last step. Only a count of 4 here sets RESPONSE_COMMAND_ACCEPTED.
                        wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x23, 0x2A };
                        wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
                        if (wRet == ReturnCode.ERROR_OK)
                        {
                            if (wOutMsg.Message[3] == 4)
                            {
                                puchResponseCode = Defines.RESPONSE_COMMAND_ACCEPTED;
                                return ReturnCode.ERROR_OK;
                            }
                            if (wOutMsg.Message[3] == 5)
                            {
                                puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                                return ReturnCode.ERROR_OK;
                            }
                            return ReturnCode.ERROR_INVALID_RESPONSE;
                        }
                        else
                        {
                            return wRet;
                        }

                    }
                default:
                    {
                        return ReturnCode.ERROR_INVALID_PARAMETER;
                    }
            }
        }

        /// <summary>
        /// Drives one address through a fixed series of 0x22 commands. The last two bytes of each
        /// command step through 00 11, eight times 00 00, four times 00 FF, four times 00 00, once
        /// 11 00, then eight times 00 00. Each step needs a count-4 reply, and a count of 5 ends
        /// the series early as unsupported with ERROR_OK. The repeated steps wait 500 ms after each
        /// reply, 24 waits in all, so a full run blocks the calling thread for at least 12 seconds.
        /// </summary>
        private static ReturnCode WabcoPulseProgram(Port myPort, Byte uchMID, ComProps pInComStruct, out Byte puchResponseCode, Byte uchAddress)
        {
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            MailboxFilter[] wFilter = new MailboxFilter[1] { new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 9999, 9999) };
            // Opening step of the series. It is sent once, with 0x11 in the last byte.
            J1587SendMessage wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0, 0x11 }, Defines.UPT);
            ReturnCode wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, pInComStruct.numberOfRetries, wFilter);
            if (wRet == ReturnCode.ERROR_OK)
            {
                // Any count other than 4 or 5 ends the series with ERROR_INVALID_RESPONSE. A
                // transport error is returned as it stands.
                if (wOutMsg.Message[3] != 4)
                {
                    if (wOutMsg.Message[3] == 5)
                    {
                        puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                        return ReturnCode.ERROR_OK;
                    }
                    return ReturnCode.ERROR_INVALID_RESPONSE;
                }
            }
            else
            {
                return wRet;
            }
            // Eight repeats with 00 00. Each count-4 reply is followed by a 500 ms sleep before
            // the next send.
            wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0, 0x00 };
            for (int iCount = 0; iCount < 0x8; iCount++)
            {
                wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
                if (wRet == ReturnCode.ERROR_OK)
                {
                    if (wOutMsg.Message[3] == 4)
                    {
                        // The sleep also follows the last repeat, so the next group starts at
                        // least 500 ms after the last reply.
                        Thread.Sleep(500);
                    }
                    else
                    {
                        if (wOutMsg.Message[3] == 5)
                        {
                            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                            return ReturnCode.ERROR_OK;
                        }
                        return ReturnCode.ERROR_INVALID_RESPONSE;
                    }
                }
                else
                {
                    return wRet;
                }
            }
            // Four repeats with 00 FF, same reply rules and 500 ms spacing.
            wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0, 0xFF };
            for (int iCount = 0; iCount < 4; iCount++)
            {
                wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
                if (wRet == ReturnCode.ERROR_OK)
                {
                    if (wOutMsg.Message[3] == 4)
                    {
                        Thread.Sleep(500);
                    }
                    else
                    {
                        if (wOutMsg.Message[3] == 5)
                        {
                            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                            return ReturnCode.ERROR_OK;
                        }
                        return ReturnCode.ERROR_INVALID_RESPONSE;
                    }
                }
                else
                {
                    return wRet;
                }
            }
            // Four repeats with 00 00 again.
            wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0, 0x00 };
            for (int iCount = 0; iCount < 4; iCount++)
            {
                wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
                if (wRet == ReturnCode.ERROR_OK)
                {
                    if (wOutMsg.Message[3] == 4)
                    {
                        Thread.Sleep(500);
                    }
                    else
                    {
                        if (wOutMsg.Message[3] == 5)
                        {
                            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                            return ReturnCode.ERROR_OK;
                        }
                        return ReturnCode.ERROR_INVALID_RESPONSE;
                    }
                }
                else
                {
                    return wRet;
                }
            }
            // Single step with 0x11 in the second-to-last byte, sent once without a delay.
            wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0x11, 0x00 };
            wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
            if (wRet == ReturnCode.ERROR_OK)
            {
                if (wOutMsg.Message[3] != 4)
                {
                    if (wOutMsg.Message[3] == 5)
                    {
                        puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                        return ReturnCode.ERROR_OK;
                    }
                    return ReturnCode.ERROR_INVALID_RESPONSE;
                }
            }
            else
            {
                return wRet;
            }
            // Final eight repeats with 00 00. Only after all of them does the method report
            // RESPONSE_COMMAND_ACCEPTED.
            wInMsg.MessageData = new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, uchAddress, 0x00, 0x00 };
            for (int iCount = 0; iCount < 0x8; iCount++)
            {
                wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out wOutMsg, pInComStruct.numberOfRetries, wFilter);
                if (wRet == ReturnCode.ERROR_OK)
                {
                    if (wOutMsg.Message[3] == 4)
                    {
                        Thread.Sleep(500);
                    }
                    else
                    {
                        if (wOutMsg.Message[3] == 5)
                        {
                            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                            return ReturnCode.ERROR_OK;
                        }
                        return ReturnCode.ERROR_INVALID_RESPONSE;
                    }
                }
                else
                {
                    return wRet;
                }
            }
            puchResponseCode = Defines.RESPONSE_COMMAND_ACCEPTED;
            return ReturnCode.ERROR_OK;

        }

        /// <summary>
        /// Handles ControlOutput in APCI_CODE_WABCO mode by turning the selector puchInData[0] and
        /// its required input length into one command, sent once. A count-4 reply gives
        /// RESPONSE_COMMAND_ACCEPTED and a count-5 reply gives RESPONSE_COMMAND_UNSUPPORTED, both
        /// with ERROR_OK. An unknown selector gives RESPONSE_COMMAND_UNKNOWN with ERROR_OK and
        /// nothing is sent.
        /// </summary>
        private static ReturnCode WabcoControlOutput(Port myPort, Byte uchMID, ComProps pInComStruct, Byte[]? puchInData, Byte uchInDataLength, out Byte puchResponseCode)
        {
            puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
            J1587SendMessage wInMsg ;
            List<byte> wMsg = new List<byte>();
            byte valve;

            // An empty or null input is rejected before the selector is read, so puchInData[0] is
            // present below.
            if ((null == puchInData) || (0 == uchInDataLength))
            {
                return ReturnCode.ERROR_INVALID_PARAMETER;
            }

            // Selectors 1 to 6 map to the same address values as in WabcoExecuteTest: 0x01, 0x10,
            // 0x02, 0x20, 0x04 and 0x40. Each needs exactly 3 input bytes.
            switch (puchInData[0])
            {
                case 0x01:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }

                            valve = 0x01;
                            // Sends 0x22, the address, then input bytes 1 and 2 unchanged. For
                            // example, input 03 AA BB gives the tail 22 02 AA BB.
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x02:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0x10;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x03:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0x02;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x04:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0x20;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x05:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0x04;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x06:
                    {
                            if (3 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }

                            valve = 0x40;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve });
                            wMsg.AddRange(puchInData.Skip(1).Take(2));
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                // Takes 2 input bytes. Input byte 1 follows address 0x80 and is padded with 0x00.
                case 0x14:
                    {
                            if (2 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0x80;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve, puchInData[1], 0x00 });

                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                // Takes exactly one byte, the selector, and sends address 0xA2 with two zero
                // bytes.
                case 0x15:
                    {
                            if (1 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            valve = 0xA2;
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x22, valve, 0x00, 0x00 });


                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }

                // Selectors 0x1E, 0x1F and 0x20 take only the selector and send command 0x21 with
                // 0x00, 0x64 or 0x65 and a trailing 0x00.
                case 0x1E:
                    {
                            if (1 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x21, 0x00, 0x00 });
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }

                case 0x1F:
                    {
                            if (1 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x21, 0x64, 0x00 });
                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                case 0x20:
                    {
                            if (1 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x21, 0x65, 0x00 });

                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                // Selectors 0x28 and 0x32 take one argument byte, which is appended after command
                // 0x27 or 0x26 respectively.
                case 0x28:
                    {
                            if (2 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x27, puchInData[1] });

                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;

                    }
                case 0x32:
                    {
                            if (2 != uchInDataLength)
                            {
                                return ReturnCode.ERROR_INVALID_PARAMETER;
                            }
                            wMsg.AddRange(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x26, puchInData[1] });

                            wInMsg = new J1587SendMessage(wMsg.ToArray(), Defines.UPT);
                            break;
                    }
                // An unknown selector is reported through the response code with ERROR_OK, unlike
                // WabcoExecuteTest, which returns ERROR_INVALID_PARAMETER.
                default:
                    {
                        puchResponseCode = Defines.RESPONSE_COMMAND_UNKNOWN;
                        return ReturnCode.ERROR_OK;
                    }
            }

            // Same single filter as the other Wabco paths.
            MailboxFilter[] wFilter = new MailboxFilter[1] { new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 9999, 9999) };
            ReturnCode wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, pInComStruct.numberOfRetries, wFilter);

            if (wRet == ReturnCode.ERROR_OK)
            {
                // Only the count byte of the reply is checked. No payload is read back.
                if (wOutMsg.Message[3] == 4)
                {
                    puchResponseCode = Defines.RESPONSE_COMMAND_ACCEPTED;
                    return ReturnCode.ERROR_OK;
                }
                if (wOutMsg.Message[3] == 5)
                {
                    puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                    return ReturnCode.ERROR_OK;
                }
                return ReturnCode.ERROR_INVALID_RESPONSE;
            }
            return wRet;
        }

        /// <summary>
        /// Handles GetStatusInput in APCI_CODE_WABCO mode using exactly one selector byte. Selector
        /// 0x1E sends command 0x08 and returns four reply bytes. Selectors 0x00–0x06, 0x0A–0x10 and
        /// 0x14 each send command 0x16 with a fixed second byte and return two reply bytes. Any
        /// other selector gives RESPONSE_COMMAND_UNKNOWN with ERROR_OK.
        /// </summary>
        private static ReturnCode WabcoGetStatusInput(Port myPort, Byte uchMID, ComProps pInComStruct, Byte[]? puchInData, Byte uchInDataLength, out Byte puchResponseCode, out Byte[] puchOutData, out Byte puchOutDataLength)
        {
            MailboxFilter[] wFilter = new MailboxFilter[1] { new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 9999, 9999) };
            puchResponseCode = 0;
            puchOutData = new byte[256];
            puchOutDataLength = 0;

            // Unlike the other Wabco handlers, this one sets RESPONSE_COMMAND_UNSUPPORTED before
            // returning ERROR_INVALID_PARAMETER, and it needs exactly one byte.
            if ((null == puchInData) || (1 != uchInDataLength))
            {
                puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                puchOutDataLength = 0;
                puchOutData[0] = 0;
                return ReturnCode.ERROR_INVALID_PARAMETER;
            }

            J1587SendMessage wInMsg;
            ReturnCode wRet;

            switch (puchInData[0])
            {
                // This case does its own send and reply handling and returns from inside the
                // switch. The other cases break to the shared send below.
                case 0x1E:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x08 }, Defines.UPT);
                        wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg, pInComStruct.numberOfRetries, wFilter);
                        if (wRet == ReturnCode.ERROR_OK)
                        {
                            // Accepted only when the count byte is 8 and the whole reply is 8
                            // bytes long. Bytes 4 to 7 are then returned in order with length 4.
                            if (wOutMsg.Message[3] == 8 && wOutMsg.Length == 8)
                            {
                                puchResponseCode = Defines.RESPONSE_COMMAND_ACCEPTED;
                                puchOutDataLength = 4;
                                puchOutData[0] = wOutMsg.Message[4];
                                puchOutData[1] = wOutMsg.Message[5];
                                puchOutData[2] = wOutMsg.Message[6];
                                puchOutData[3] = wOutMsg.Message[7];
                                return ReturnCode.ERROR_OK;
                            }
                            if (wOutMsg.Message[3] == 5)
                            {
                                puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                                return ReturnCode.ERROR_OK;
                            }
                            return ReturnCode.ERROR_INVALID_RESPONSE;
                        }
                        return wRet;
                    }
                // Each selector below only changes the second byte after command 0x16. For
                // example, selector 0x02 sends 16 12 00.
                case 0x00:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x1C, 0 }, Defines.UPT);
                        break;
                    }
                case 0x01:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x10, 0 }, Defines.UPT);
                        break;
                    }
                case 0x02:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x12, 0 }, Defines.UPT);
                        break;
                    }
                case 0x03:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x14, 0 }, Defines.UPT);
                        break;
                    }
                case 0x04:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x16, 0 }, Defines.UPT);
                        break;
                    }
                case 0x05:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x18, 0 }, Defines.UPT);
                        break;
                    }
                case 0x06:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x1A, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0A:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x0C, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0B:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x20, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0C:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x22, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0D:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x24, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0E:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x26, 0 }, Defines.UPT);
                        break;
                    }
                case 0x0F:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x28, 0 }, Defines.UPT);
                        break;
                    }
                case 0x10:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x2A, 0 }, Defines.UPT);
                        break;
                    }

                case 0x14:
                    {
                        wInMsg = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x16, 0x04, 0 }, Defines.UPT);
                        break;
                    }

                // An unknown selector sends nothing and reports RESPONSE_COMMAND_UNKNOWN with
                // ERROR_OK.
                default:
                    {
                        puchResponseCode = Defines.RESPONSE_COMMAND_UNKNOWN;
                        return ReturnCode.ERROR_OK;
                    }
            }

            wRet = SendRecieve(myPort, wInMsg, pInComStruct.sendTimeout, pInComStruct.receiveTimeout, out J1587ReceiveMessage wOutMsg1, pInComStruct.numberOfRetries, wFilter);

            if (wRet == ReturnCode.ERROR_OK)
            {
                // Accepted only when the count byte is 22 (0x16) and the reply is 6 bytes long.
                // Bytes 4 and 5 are then returned with length 2.
                if (wOutMsg1.Message[3] == 22 && wOutMsg1.Length == 6)
                {
                    puchResponseCode = Defines.RESPONSE_COMMAND_ACCEPTED;
                    puchOutDataLength = 2;
                    puchOutData[0] = wOutMsg1.Message[4];
                    puchOutData[1] = wOutMsg1.Message[5];
                    return ReturnCode.ERROR_OK;
                }
                if (wOutMsg1.Message[3] == 5)
                {
                    puchResponseCode = Defines.RESPONSE_COMMAND_UNSUPPORTED;
                    return ReturnCode.ERROR_OK;
                }
                return ReturnCode.ERROR_INVALID_RESPONSE;
            }

            return wRet;
        }
        /// <summary>
        /// Makes at most numberOfRetries calls to Port.SendReceive. It repeats only while the last
        /// result is ERROR_TIMEOUT or ERROR_NO_MORE_MESSAGES, so ERROR_OK or any other error stops
        /// the loop. With a count of 0, it never calls the port and returns ERROR_TIMEOUT with an
        /// empty receive message.
        /// </summary>
        private static ReturnCode SendRecieve(
            Port myPort, 
            J1587SendMessage sendMessage, 
            UInt32 sendTimeout, 
            UInt32 receiveTimeout, 
            out J1587ReceiveMessage receiveMessage, 
            Byte numberOfRetries, 
            params MailboxFilter[] filters)
        {
            receiveMessage = new J1587ReceiveMessage();
            ReturnCode wRet = ReturnCode.ERROR_TIMEOUT;
             // The port takes the inner Filter values plus their count, so the wrapper filters are
             // unpacked here.
             MailboxFilter.Filter[] mfilters = filters.Select((f => f.filter)).ToArray();
            // The count is tested before it is decremented. With 3, the port is called at most
            // three times.
            while ((wRet == ReturnCode.ERROR_TIMEOUT || wRet == ReturnCode.ERROR_NO_MORE_MESSAGES) && (numberOfRetries-- > 0))
            {
                // Each attempt overwrites receiveMessage, so the caller sees only the reply from
                // the last attempt.
                wRet = myPort.SendReceive(sendMessage, sendTimeout, mfilters, (byte)filters.Length, receiveTimeout, out receiveMessage);
            }
            return wRet;
        }
    }
}
