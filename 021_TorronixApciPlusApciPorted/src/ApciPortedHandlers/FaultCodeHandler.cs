/*
 * Reads and clears J1587 diagnostic fault codes for one ECU, identified by its MID, through the
 * port's send/receive call, and hands the decoded codes out one at a time. ReadFirstFaultCode and
 * ReadFirstExtendedFaultCode send a list request and decode each identifier/DCC entry of the reply
 * into FaultCode objects held in two static 256-slot arrays. They can also ask for per-fault time
 * data through PID 195 and 196. Each returns the last decoded entry, and ReadNextFaultCode and
 * ReadNextExtendedFaultCode then walk the same array downward through the shared byte counters, so
 * a ReadFirst call must come before its ReadNext calls. The extended path wraps the same requests
 * in a page command; it reads page 1 first and reads pages 5 and 7 only when page 1 flags them.
 * The clear calls build a DCC carrying the clear request bits and check the bytes echoed in the
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using ApciCommunication = Torronix.ApciPlus.ApciPorted.Communication;
using J1587 = Torronix.ApciPlus.Communication.J1587.Common;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    internal static class FaultCodeHandler
    {
        /// <summary>
        /// Decoded standard faults, written from index 0 up by ProcessFaultFromMessage; the 256
        /// slots match the range of the byte counter that indexes the array.
        /// </summary>
        private static readonly FaultCode[] MyFaultCodeStruct = new FaultCode[256];
        /// <summary>
        /// Decoded extended faults from every page read in one ReadFirstExtendedFaultCode call,
        /// appended in page order 1, then 5, then 7.
        /// </summary>
        private static readonly FaultCode[] MyExtendedFaultCodeStruct = new FaultCode[256];
        /// <summary>
        /// Number of standard faults not yet handed out. ReadFirstFaultCode sets it to the decoded
        /// count, and each read decrements it before indexing, so entries come back from the
        /// highest index down to 0.
        /// </summary>
        private static byte _faultCodeCounter;
        /// <summary>
        /// Plays the same role for the extended array; while a reply is parsed it is also the index
        /// of the slot being filled.
        /// </summary>
        private static byte _extendedFaultCodeCounter;

        private static readonly PrivateLog log = new PrivateLog(typeof(FaultCodeHandler));

        /// <summary>
        /// DCC bit layout. When building a request, the top two bits hold the request type. In a
        /// fault entry, 0x80 flags a trailing occurrence-count byte, 0x40 marks an inactive fault,
        /// 0x20 marks the first page of identifiers, 0x10 marks a SID rather than a PID, and the
        /// low four bits hold the FMI.
        /// </summary>
        private const byte DccRequestGet = 0xc0;
        private const byte DccRequestClear = 0x40;
        private const byte DccFaultCountIncluded = 0x80;
        private const byte DccFaultInactive = 0x40;
        private const byte DccPage1BitSet = 0x20;
        private const byte DccSidBitSet = 0x10;
        private const byte DccFourBitFilter = 0x0f;
        private const int MaxByteValue = 255;
        /// <summary>
        /// An identifier on the second page of a pair is stored as its on-page byte plus 256;
        /// extended page n adds a further (n-1)*256.
        /// </summary>
        private const int PageOffset = 256;
        /// <summary>
        /// Page command bytes for the extended page pairs. In a page 1 reply, the same values show
        /// up as SID identifiers that flag the later pages.
        /// </summary>
        private const int Page1and2Pcmd = 212;
        private const int Page5and6Pcmd = 245;
        private const int Page7and8Pcmd = 247;
        /// <summary>
        /// Request and reply PIDs for the fault list and for the per-fault time data; extended
        /// reads add the page offset to the reply PID in their filter.
        /// </summary>
        private const int GetFaultsPid = 194;
        private const int GetFaultsPPid = 194;
        private const int GetTimesRequestPid = 195;
        private const int GetTimesResponsePid = 196;
        /// <summary>
        /// Put in the MailboxFilter fields that a request leaves open.
        /// </summary>
        private const int FilterWildCard = 9999;

        /// <summary>
        /// FaultCode.Type values: 0 and 1 come from the standard read, 2 and 3 from the extended
        /// read; the clear calls use them to reject entries of the other kind.
        /// </summary>
        private const byte PidFault = 0;
        private const byte SidFault = 1;
        private const byte ExtendedPidFault = 2;
        private const byte ExtendedSidFault = 3;

        /// <summary>
        /// The make is compared exactly and case-sensitively, so a make that is truncated or holds
        /// extra bytes gives 0, and ExtractDiagnosticInfo then skips the time fields.
        /// </summary>
        static byte GetArchitecture(string make)
        {
            // Architecture is 1 for the OBD makes, else 0
            if ((make == "TORRONIX") || (make == "MACK4") || (make == "VOOBD") || (make == "VOOBN"))
                return 1;

            return 0;
        }

        /// <summary>
        /// Requests the PID 194 list from the MID, decodes every entry, and can fetch time data for
        /// each one. Returns the last decoded fault plus the total count; ReadNextFaultCode hands
        /// out the rest.
        /// </summary>
        internal static ReturnCode ReadFirstFaultCode(ApciCommunication.Port myPort, byte mid,
                    ref ComProps comStruct, byte wantTimes, out FaultCode faultCode, out int count)
        {
            // The outputs are set first, so every early return leaves faultCode null and count 0.
            faultCode = null;
            count = 0;

            if (myPort == null)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_READ_FIRST_FAULT_CODE)
                return ReturnCode.NotAllowedErr;

            // Adds one to the retry count but stops at 255 so the byte cannot wrap to 0.
            // GetMailboxMessage treats this number as its attempt limit, so a caller value of 2
            // allows up to 3 sends.
            ComProps localComStruct = comStruct;
            if (localComStruct.numberOfRetries != byte.MaxValue)
                localComStruct.numberOfRetries++;

            // Accepts only replies from this MID that carry PID 194.
            J1587.MailboxFilter myFilter = new J1587.MailboxFilter(
                (ushort)mid,
                (ushort)GetFaultsPid,
                FilterWildCard,
                FilterWildCard,
                FilterWildCard);

            J1587SendMessage sendMessage = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, 128, GetFaultsPid, mid }, 1);

            var (returnCode, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, localComStruct, myFilter);
            if (returnCode != ReturnCode.Ok)
                return returnCode;

            // A null reply gives null here, which is not equal to 194, so it takes the error path
            // and logs 0.
            if (mailboxMessage?.Message[1] != GetFaultsPid)
            {
                log.Error("M2004 C0001:{0}", mailboxMessage?.Message[1] ?? 0);
                return ReturnCode.UnexpectedApciErr;
            }

            // Byte 2 is the payload length and must equal the bytes after the three-byte header; a
            // 9-byte reply must carry 6.
            if (mailboxMessage.Message[2] != mailboxMessage.Length - 3)
            {
                count = 0;
                return ReturnCode.InvalidResponseErr;
            }

            // An empty list returns Ok with count 0 and faultCode null.
            if (mailboxMessage.Message[2] == 0)
            {
                count = 0;
                return ReturnCode.Ok;
            }

            int i = 3; // fault codes start at byte 3

            // Reset before parsing so the decoded faults start at slot 0.
            _faultCodeCounter = 0;
            // Each pass consumes one entry of two or three bytes and moves i past it; an entry cut
            // off by the payload end discards the whole list.
            while (i < mailboxMessage.Message[2] + 3)
            {
                if (ProcessFaultFromMessage(mailboxMessage, ref i) ==
                    ReturnCode.InvalidResponseErr)
                {
                    count = 0;
                    _faultCodeCounter = 0;
                    return ReturnCode.InvalidResponseErr;
                }
            }

            // count is taken before the times query, so faults left without times after a busy
            // transmitter are still counted.
            count = _faultCodeCounter;
            if (wantTimes == (byte)Request.FaultDiagnosisTimesRequested)
            {
                ReturnCode tmpCallResult = GetTimesForFaults(myPort, mid, localComStruct, ref count);
                if (tmpCallResult != ReturnCode.Ok)
                    return tmpCallResult;
            }

            // A nonzero payload length guarantees at least one decoded fault here, because every
            // loop pass either returns or advances the counter. Decrementing turns the counter
            // into the index of the last fault, which is returned now; ReadNextFaultCode continues
            // below it.
            _faultCodeCounter--;
            faultCode = MyFaultCodeStruct[_faultCodeCounter];

            return ReturnCode.Ok;
        }

        /// <summary>
        /// Sends the request and waits for a reply that matches the filter. It repeats only while
        /// the result is CommevCommErr or J1587TransmitBusy, up to numberOfRetries attempts. With 0
        /// retries nothing is sent, and the result is CommevCommErr with a null reply.
        /// </summary>
        private static (ReturnCode, J1587ReceiveMessage) GetMailboxMessage(ApciCommunication.Port myPort, J1587SendMessage sendMessage,
                                        ComProps localComStruct, J1587.MailboxFilter myFilter)
        {
            J1587ReceiveMessage mailboxMessage = null;
            ReturnCode tmpCallResult = ReturnCode.CommevCommErr;

            for (byte retries = localComStruct.numberOfRetries;
                (tmpCallResult == ReturnCode.CommevCommErr ||
                 tmpCallResult == ReturnCode.J1587TransmitBusy) &&
                retries > 0; retries--)
            {
                tmpCallResult = myPort.SendReceive(
                    sendMessage,
                    localComStruct.sendTimeout,
                    myFilter,
                    localComStruct.receiveTimeout,
                    out mailboxMessage);
            }

            return (tmpCallResult, mailboxMessage);
        }

        /// <summary>
        /// Decodes the entry at index i into slot _faultCodeCounter and leaves i on the next entry.
        /// Example: bytes 100 and 0x95 give identifier 356, because the page bit is clear. They
        /// also give a SID type, an active fault and FMI 5, and because bit 0x80 is set the next
        /// byte is read as the count.
        /// </summary>
        internal static ReturnCode ProcessFaultFromMessage(J1587ReceiveMessage mailboxMessage, ref int i)
        {
            // The slot is written before the bounds checks, but the counter only advances on
            // success, so a half-decoded entry is never counted.
            MyFaultCodeStruct[_faultCodeCounter] = new FaultCode()
            { Make = "", Identifier = mailboxMessage.Message[i] };
            i++;
            // The DCC byte must lie inside the payload, which ends at index Message[2]+3.
            if (i >= mailboxMessage.Message[2] + 3)
                return ReturnCode.InvalidResponseErr;

            // update identifier if it is page 2
            if ((mailboxMessage.Message[i] & DccPage1BitSet) == 0)
                MyFaultCodeStruct[_faultCodeCounter].Identifier += PageOffset;

            // update type
            if ((mailboxMessage.Message[i] & DccSidBitSet) != 0)
                MyFaultCodeStruct[_faultCodeCounter].Type = SidFault;
            else
                MyFaultCodeStruct[_faultCodeCounter].Type = PidFault;

            // update Active status
            if ((mailboxMessage.Message[i] & DccFaultInactive) != 0)
                MyFaultCodeStruct[_faultCodeCounter].Active = 0;
            else
                MyFaultCodeStruct[_faultCodeCounter].Active = 1;

            // update FMI
            MyFaultCodeStruct[_faultCodeCounter].Fmi = (byte)(mailboxMessage.Message[i] & DccFourBitFilter);

            // check if fault code counter is included and read it
            if ((mailboxMessage.Message[i] & DccFaultCountIncluded) != 0)
            {
                // When bit 0x80 is set, a third byte holding the occurrence count follows the DCC.
                MyFaultCodeStruct[_faultCodeCounter].CountIncluded = 1;
                i++;
                if (i >= mailboxMessage.Message[2] + 3)
                    return ReturnCode.InvalidResponseErr;

                MyFaultCodeStruct[_faultCodeCounter].Counter = mailboxMessage.Message[i];
            }
            else
            {
                // Without a count byte the entry is two bytes long and Counter is 0.
                MyFaultCodeStruct[_faultCodeCounter].CountIncluded = 0;
                MyFaultCodeStruct[_faultCodeCounter].Counter = 0;
            }

            // move to next fault code in response
            i++;

            // Advancing only here makes the counter equal the number of complete entries.
            _faultCodeCounter++;
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Sends one PID 195 request per decoded standard fault, in index order from 0, and stores
        /// the PID 196 data in that fault. A busy transmitter ends the loop early but still returns
        /// Ok. Any other failure, or a reply with the wrong PID, clears the list and zeroes count.
        /// </summary>
        internal static ReturnCode GetTimesForFaults(ApciCommunication.Port myPort, byte mid, ComProps localComStruct, ref int count)
        {
            J1587.MailboxFilter myFilter = new J1587.MailboxFilter(
                (ushort)mid,
                (ushort)GetTimesResponsePid,
                FilterWildCard,
                FilterWildCard,
                FilterWildCard);

            // This local index runs separately from _faultCodeCounter, which stays at the decoded
            // total during the loop.
            int faultCodeCounter = 0;
            bool transmitBusy = false;

            while (!transmitBusy && faultCodeCounter < _faultCodeCounter)
            {
                (byte uchIdentifier, byte uchDiagnosticCodeCharacter) = GetDccAndIdentifierOnPageForFault(MyFaultCodeStruct[faultCodeCounter]);

                // [MID, 195, (3), (PID to check below), DCC]
                J1587SendMessage sendMessage = new J1587SendMessage(new byte[] {
                    Defines.PCMD_TESTER, GetTimesRequestPid, 3, mid, uchIdentifier, uchDiagnosticCodeCharacter }, 1);

                // The filter accepts only PID 196 replies from this MID.
                var (returnCode, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, localComStruct, myFilter);

                if (returnCode == ReturnCode.Ok)
                {
                    // Skip(2) passes the reply from its length byte onward, which is the layout
                    // ExtractDiagnosticInfo expects.
                    if (mailboxMessage?.Message[1] == GetTimesResponsePid)
                        ExtractDiagnosticInfo(
                            uchIdentifier,
                            uchDiagnosticCodeCharacter,
                            mailboxMessage.Message.Skip(2).ToList(),
                            MyFaultCodeStruct[faultCodeCounter]);
                    else
                    {
                        // Zeroing the counter empties the list, so a later ReadNextFaultCode
                        // returns EndOfListErr.
                        count = 0;
                        _faultCodeCounter = 0;
                        log.Error("M2004 C0002:{0}", mailboxMessage?.Message[1] ?? 0);
                        return ReturnCode.UnexpectedApciErr;
                    }

                }
                else if (returnCode == ReturnCode.J1587TransmitBusy)
                    transmitBusy = true;
                else
                {
                    count = 0;
                    _faultCodeCounter = 0;
                    return returnCode;
                }

                faultCodeCounter++;
            }
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Returns true when the first uchNoOfBytes bytes all equal uchByte, and also when
        /// uchNoOfBytes is 0.
        /// </summary>
        static bool AllBytesEqualToByte(byte[] puchData, int uchNoOfBytes, byte uchByte)
        {
            for (byte i = 0; i < uchNoOfBytes; i++)
                if (puchData[i] != uchByte)
                    return false;
            return true;
        }


        /// <summary>
        /// Builds a little-endian 32-bit value with byte 0 as the least significant; {0x10, 0x27,
        /// 0, 0} gives 10000.
        /// </summary>
        static uint LongFromBytes(byte[] pByte)
        {
            return (uint)(0 | (pByte[0] << 0) | (pByte[1] << 8) | (pByte[2] << 16) | (pByte[3] << 24));
        }

        /// <summary>
        /// The list starts with a length byte, then the identifier and DCC, then up to five make
        /// bytes, then data. The length counts the identifier and DCC plus everything after them.
        /// The fault is left unchanged when the length is below 3 or the echoed identifier or DCC
        /// differs from the request.
        /// </summary>
        static void ExtractDiagnosticInfo(byte uchExpectedIdentifier, byte uchExpectedDcc, IList<byte> puchPid196Msg, FaultCode pFault)
        {
            if (puchPid196Msg[0] < 3
                || puchPid196Msg[1] != uchExpectedIdentifier
                || puchPid196Msg[2] != uchExpectedDcc)
                return;

            List<byte> diagnosticCodeString = puchPid196Msg.Skip(3).ToList();

            // Subtracts the identifier and DCC; a length of 15 leaves 13 bytes, of which 5 are the
            // make and 8 are data.
            int faultLengthRemaining = puchPid196Msg[0] - 2;

            // The make takes at most five bytes; a shorter entry shrinks the make and leaves no
            // data.
            int makeLength = 5;
            if (faultLengthRemaining < makeLength)
                makeLength = faultLengthRemaining;

            IEnumerable<byte> latin1Bytes = diagnosticCodeString.Take(makeLength);

            pFault.Make = latin1Bytes.ToLatin1String();

            diagnosticCodeString = diagnosticCodeString.Skip(makeLength).ToList();

            faultLengthRemaining -= makeLength;
            pFault.Architecture = GetArchitecture(pFault.Make);
            // Whatever follows the make is kept raw in DiagnosticInfo, whatever the architecture.
            pFault.DiagnosticInfoLength = (byte)faultLengthRemaining;

            if (faultLengthRemaining > 0)
            {
                pFault.DiagnosticInfo = diagnosticCodeString.Take(faultLengthRemaining).ToArray();

                if (pFault.Architecture == 1)
                {
                    // Eight data bytes hold two little-endian counts scaled by 0.05, the first and
                    // the last time; a count of 10000 gives 500.0.
                    if (faultLengthRemaining == 8)
                    {
                        const double Multiplicator = 0.05;
                        pFault.TimesIncluded = (byte)Request.FirstTimeValidTimeRequested;
                        var data = diagnosticCodeString.ToArray();
                        uint value = LongFromBytes(data);
                        pFault.FirstTime = Multiplicator * value;
                        value = LongFromBytes(diagnosticCodeString.Skip(4).ToArray());
                        pFault.LastTime = Multiplicator * value;
                    }
                    else if (faultLengthRemaining == 10)
                    {
                        // Ten bytes that are all 0xFE leave the time fields unset, although Make
                        // and DiagnosticInfo are already filled.
                        if (AllBytesEqualToByte(diagnosticCodeString.ToArray(), faultLengthRemaining, 0xfe))
                            return;

                        // Otherwise bytes 0 to 4 are the first occurrence, year through minute,
                        // and bytes 5 to 9 the last.
                        pFault.TimesIncluded = (byte)Request.BothTimesValidTimeRequested;
                        pFault.FirstYear = diagnosticCodeString[0];
                        pFault.FirstMonth = diagnosticCodeString[1];
                        pFault.FirstDay = diagnosticCodeString[2];
                        pFault.FirstHour = diagnosticCodeString[3];
                        pFault.FirstMinute = diagnosticCodeString[4];
                        pFault.LastYear = diagnosticCodeString[5];
                        pFault.LastMonth = diagnosticCodeString[6];
                        pFault.LastDay = diagnosticCodeString[7];
                        pFault.LastHour = diagnosticCodeString[8];
                        pFault.LastMinute = diagnosticCodeString[9];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next lower entry from the list built by ReadFirstFaultCode, and returns
        /// EndOfListErr once index 0 has been handed out.
        /// </summary>
        internal static ReturnCode ReadNextFaultCode(ApciCommunication.Port myPort, out FaultCode faultCode)
        {
            faultCode = null;

            if (myPort == null)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_READ_NEXT_FAULT_CODE)
                return ReturnCode.NotAllowedErr;

            if (_faultCodeCounter == 0)
                return ReturnCode.EndOfListErr;

            _faultCodeCounter--;
            faultCode = MyFaultCodeStruct[_faultCodeCounter];
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Reads one extended page pair: it sends the PID 194 request inside the page command for
        /// uchPage and appends the entries to the extended array. Its outputs report whether page 1
        /// flagged pages 5/6 or 7/8. Time requests, if wanted, cover only the entries added by this
        /// call.
        /// </summary>
        static ReturnCode InternalReadFirstExtendedFaultCode(ApciCommunication.Port myPort, byte uchMid, byte uchPage,
            ComProps pComStruct, byte uchWantTimes, out bool hasFaultsInPage56, out bool hasFaultsInPage78)
        {
            // Snapshot of the array end before parsing, so GetTimesForExtendedData starts at this
            // page's first entry.
            byte tmpExtendedFaultCodeCounter = _extendedFaultCodeCounter;
            hasFaultsInPage56 = false;
            hasFaultsInPage78 = false;

            // Only pages 1, 5 and 7 are accepted; each request covers its page and the page after
            // it.
            ReturnCode returnCode = GetPPidPagePcmd(uchPage, out byte uchPcmd);
            if (returnCode != ReturnCode.Ok)
                return ReturnCode.UnexpectedApciErr;

            // Page 1 gives offset 0, page 5 gives 1024 and page 7 gives 1536.
            uint ulOffset = GetPPidPageOffset(uchPage);

            // The last filter field is the reply PID plus the page offset, for example 194 + 1024
            // = 1218 for page 5.
            J1587.MailboxFilter mailboxFilter = new J1587.MailboxFilter(
                                                    (ushort)uchMid,
                                                    Defines.BID_ACTECU,
                                                    FilterWildCard,
                                                    (ushort)uchPcmd,
                                                    (ushort)(GetFaultsPPid + ulOffset));

            // The 4 is the number of bytes after it inside the page command.
            J1587SendMessage sendMessage = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMid, 4, uchPcmd, 128, GetFaultsPid, uchMid }, 1);

            var (callResult, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, pComStruct, mailboxFilter);

            if (callResult != ReturnCode.Ok)
                return callResult;

            // The page command header shifts the reply, so the PID is at byte 5 and the payload
            // length at byte 6.
            if (mailboxMessage?.Message[5] != GetFaultsPid)
            {
                log.Error("M2005 C0001:{0}", mailboxMessage?.Message[5] ?? 0);
                return ReturnCode.UnexpectedApciErr;
            }

            // The length must cover exactly the bytes after the seven-byte header; a 13-byte reply
            // must carry 6.
            if (mailboxMessage.Message[6] != mailboxMessage.Length - 7)
                return ReturnCode.InvalidResponseErr;

            // An empty page returns Ok and leaves both flags false.
            if (mailboxMessage.Message[6] == 0)
                return ReturnCode.Ok;

            // Any parse failure becomes InvalidResponseErr; entries already appended stay counted
            // until ReadFirstExtendedFaultCode resets the counter.
            ReturnCode result = ProcessExtendedFaultsFromMessage(mailboxMessage, ulOffset, ref hasFaultsInPage56, ref hasFaultsInPage78);
            if (result != ReturnCode.Ok)
                return ReturnCode.InvalidResponseErr;

            if (uchWantTimes == (byte)Request.FaultDiagnosisTimesRequested)
            {
                ReturnCode faultStatus = GetTimesForExtendedData(
                    uchMid, uchPcmd, ulOffset, tmpExtendedFaultCodeCounter, pComStruct, myPort);

                if (faultStatus != ReturnCode.Ok)
                    return faultStatus;
            }

            return ReturnCode.Ok;
        }

        /// <summary>
        /// Sends one page-wrapped PID 195 request for each extended entry from the snapshot index
        /// up to the current end. It stores the reply data in that entry. A busy transmitter ends
        /// the loop with Ok; other errors return at once.
        /// </summary>
        private static ReturnCode GetTimesForExtendedData(byte uchMid, byte uchPcmd, uint ulOffset,
                byte tmpExtendedFaultCodeCounter, ComProps pComStruct, ApciCommunication.Port myPort)
        {
            // [MID, 255-(7), PPID (254), Plength (6), Pcmd, 196-julOffset, (3), (PID to check below), MID, DCC]
            J1587.MailboxFilter myFilter = new J1587.MailboxFilter(
                (ushort)uchMid,
                Defines.BID_ACTECU,
                FilterWildCard,
                (ushort)uchPcmd,
                (ushort)(GetTimesResponsePid + ulOffset));

            // Starting at the snapshot skips entries from earlier pages, whose times were already
            // requested.
            byte extendedFaultCodeCounter = tmpExtendedFaultCodeCounter;
            bool transmitBusy = false;

            while (!transmitBusy && extendedFaultCodeCounter < _extendedFaultCodeCounter)
            {
                (byte uchIdentifierOnPage, byte uchDiagnosticCodeCharacter) =
                    GetDccAndIdentifierOnPageForExtendedFault(MyExtendedFaultCodeStruct[extendedFaultCodeCounter], ulOffset);

                // The 6 is the number of bytes after it inside the page command.
                J1587SendMessage sendMessage = new J1587SendMessage(new byte[] {
                        Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMid, 6, uchPcmd, GetTimesRequestPid, 3, uchMid,
                        uchIdentifierOnPage, uchDiagnosticCodeCharacter }, 1);

                var (callResult, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, pComStruct, myFilter);

                if (callResult == ReturnCode.Ok)
                {
                    // Skip(6) puts the inner length byte at index 0 for ExtractDiagnosticInfo.
                    if (mailboxMessage?.Message[5] == GetTimesResponsePid)
                        ExtractDiagnosticInfo(uchIdentifierOnPage, uchDiagnosticCodeCharacter,
                             mailboxMessage.Message.Skip(6).ToList(),
                             MyExtendedFaultCodeStruct[extendedFaultCodeCounter]);
                    else
                    {
                        log.Error("M2005 C0002:{0}", mailboxMessage?.Message[5]);
                        return ReturnCode.UnexpectedApciErr;
                    }
                }
                else if (callResult == ReturnCode.J1587TransmitBusy)
                    transmitBusy = true;
                else
                    return callResult;

                extendedFaultCodeCounter++;
            }
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Maps the first page of each pair to its page command; pages 2, 6 and 8 are refused
        /// because they arrive with their pair's first page.
        /// </summary>
        private static ReturnCode GetPPidPagePcmd(byte uchPage, out byte uchPcmd)
        {
            uchPcmd = 0;

            switch (uchPage)
            {
                case 1:
                    uchPcmd = Page1and2Pcmd;
                    break;

                case 5:
                    uchPcmd = Page5and6Pcmd;
                    break;

                case 7:
                    uchPcmd = Page7and8Pcmd;
                    break;

                default:
                    log.Error("M2005 C0003:{0}", uchPage);
                    return ReturnCode.UnexpectedApciErr;
            }

            return ReturnCode.Ok;
        }

        /// <summary>
        /// Only called after GetPPidPagePcmd has accepted the page, so uchPage is 1, 5 or 7 here.
        /// </summary>
        private static uint GetPPidPageOffset(byte uchPage)
        {
            return (uchPage - 1u) * (uint)PageOffset;
        }

        /// <summary>
        /// Decodes every entry of a page-wrapped reply into the extended array, using the same bit
        /// layout as ProcessFaultFromMessage. Entries start at byte 7, and the payload ends at
        /// Message[6]+7. SID entries whose identifier matches a page command become page flags
        /// instead of list entries.
        /// </summary>
        private static ReturnCode ProcessExtendedFaultsFromMessage(J1587ReceiveMessage mailboxMessage, uint ulOffset,
                                        ref bool hasFaultsInPage56, ref bool hasFaultsInPage78)
        {
            int i = 7; // extended fault codes start from byte 7
            while (i < mailboxMessage.Message[6] + 7)
            {
                // Example: on page 5, identifier byte 10 with the page bit clear ends up as 10 +
                // 1024 + 256 = 1290.
                MyExtendedFaultCodeStruct[_extendedFaultCodeCounter] = new FaultCode() { Make = "", Identifier = (short)(mailboxMessage.Message[i] + ulOffset) };

                i++;
                if (i >= mailboxMessage.Message[6] + 7)
                    return ReturnCode.InvalidResponseErr;

                // These helpers write into slot _extendedFaultCodeCounter, so they must run before
                // the counter advances at the end of the entry.
                SetPage2PPidOrPsid(mailboxMessage.Message[i]);
                SetFaultType(mailboxMessage.Message[i]);
                SetFaultActiveStatus(mailboxMessage.Message[i]);

                MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Fmi =
                    (byte)(mailboxMessage.Message[i] & DccFourBitFilter);

                // Check if the fault code has a fault code count
                if ((mailboxMessage.Message[i] & DccFaultCountIncluded) != 0)
                {
                    MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].CountIncluded = 1;
                    i++;

                    if (i >= mailboxMessage.Message[6] + 7)
                        return ReturnCode.InvalidResponseErr;

                    MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Counter =
                        mailboxMessage.Message[i];
                }
                else
                {
                    MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].CountIncluded = 0;
                    MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Counter = 0x00;
                }

                // Move to next fault code in response
                i++;

                // Only entries from page 1 can reach 245 or 247, because other pages start at
                // 1024, and a clear page bit would push the value to 501 or more. A flag entry is
                // not counted, so the next entry overwrites its slot.
                if (MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Identifier == Page5and6Pcmd
                                    && MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Type == ExtendedSidFault)
                    hasFaultsInPage56 = true;
                else
                {
                    if (MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Identifier == Page7and8Pcmd
                                        && MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Type == ExtendedSidFault)
                        hasFaultsInPage78 = true;
                    else
                        _extendedFaultCodeCounter++;
                }
            }

            return ReturnCode.Ok;
        }

        /// <summary>
        /// Moves the stored identifier to the second page of the pair when the DCC's page bit is
        /// clear.
        /// </summary>
        private static void SetPage2PPidOrPsid(byte fault)
        {
            if ((fault & DccPage1BitSet) == 0)
                MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Identifier += PageOffset;
        }

        /// <summary>
        /// Stores the extended type codes 2 and 3, not the standard ones, so later clear calls can
        /// tell the lists apart.
        /// </summary>
        private static void SetFaultType(byte fault)
        {
            MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Type =
                ((fault & DccSidBitSet) != 0) ?
                    ExtendedSidFault :
                    ExtendedPidFault;
        }

        /// <summary>
        /// Stores 0 for an inactive fault and 1 for an active one.
        /// </summary>
        private static void SetFaultActiveStatus(byte fault)
        {
            if ((fault & DccFaultInactive) != 0)
                MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Active = 0;
            else
                MyExtendedFaultCodeStruct[_extendedFaultCodeCounter].Active = 1;
        }

        /// <summary>
        /// Builds the whole extended list by reading page 1 and then pages 5 and 7 if page 1
        /// flagged them. Returns the last entry and the total count; ReadNextExtendedFaultCode
        /// hands out the rest. Any page failure empties the list.
        /// </summary>
        internal static ReturnCode ReadFirstExtendedFaultCode(ApciCommunication.Port myPort, byte mid,
                                        ref ComProps comStruct, byte wantTimes, out FaultCode faultCode, out int count)
        {
            faultCode = null;
            count = 0;

            if (null == myPort)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_READ_FIRST_EXTENDED_FAULTCODE)
                return ReturnCode.NotAllowedErr;

            ComProps pComStruct = comStruct;
            if (pComStruct.numberOfRetries != byte.MaxValue)
                pComStruct.numberOfRetries++;

            // Reset before page 1 so each call builds a new list.
            _extendedFaultCodeCounter = 0;

            // Page 1
            ReturnCode callStatus = InternalReadFirstExtendedFaultCode(myPort, mid, 1,
                                        pComStruct, wantTimes, out bool hasFaultsInPage56, out bool hasFaultsInPage78);
            if (callStatus != ReturnCode.Ok)
            {
                _extendedFaultCodeCounter = 0;
                return callStatus;
            }

            // Page 5 if fault codes on page 56
            if (hasFaultsInPage56)
            {
                // The flags from this call are ignored; entries on this page start at 1024 and
                // cannot set them anyway.
                callStatus = InternalReadFirstExtendedFaultCode(myPort, mid, 5,
                                        pComStruct, wantTimes, out bool ignore56, out bool ignore78);
                if (callStatus != ReturnCode.Ok)
                {
                    _extendedFaultCodeCounter = 0;
                    return callStatus;
                }
            }

            // Page 7 if fault codes on page 78
            if (hasFaultsInPage78)
            {
                callStatus = InternalReadFirstExtendedFaultCode(myPort, mid, 7,
                                       pComStruct, wantTimes, out bool ignore56, out bool ignore78);
                if (callStatus != ReturnCode.Ok)
                {
                    _extendedFaultCodeCounter = 0;
                    return callStatus;
                }
            }

            // No entries on any page returns Ok with a null fault and count 0.
            if (0 == _extendedFaultCodeCounter)
                return ReturnCode.Ok;

            count = _extendedFaultCodeCounter;

            // Decrementing makes the counter the index of the last entry, which is returned now.
            _extendedFaultCodeCounter--;
            faultCode = MyExtendedFaultCodeStruct[_extendedFaultCodeCounter];
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Returns the next lower entry from the list built by ReadFirstExtendedFaultCode, and
        /// returns EndOfListErr once index 0 has been handed out.
        /// </summary>
        internal static ReturnCode ReadNextExtendedFaultCode(ApciCommunication.Port myPort, out FaultCode faultCode)
        {
            faultCode = null;

            if (null == myPort)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_READ_NEXT_EXTENDED_FAULT_CODE)
                return ReturnCode.NotAllowedErr;

            if (0 == _extendedFaultCodeCounter)
                return ReturnCode.EndOfListErr;

            _extendedFaultCodeCounter--;
            faultCode = MyExtendedFaultCodeStruct[_extendedFaultCodeCounter];
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Sends a single PID 195 request for all of the MID's faults and checks the DCC byte
        /// echoed in the PID 196 reply.
        /// </summary>
        internal static ReturnCode ClearFaultCodes(ApciCommunication.Port myPort, byte mid, ref ComProps comStruct)
        {
            if (myPort == null)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_CLEAR_FAULT_CODES)
                return ReturnCode.NotAllowedErr;

            ComProps localComStruct = comStruct;
            if (localComStruct.numberOfRetries != byte.MaxValue)
                localComStruct.numberOfRetries++;

            // Accepts only PID 196 replies from this MID.
            J1587.MailboxFilter myFilter = new J1587.MailboxFilter(
                (ushort)mid,
                (ushort)GetTimesResponsePid,
                FilterWildCard,
                FilterWildCard,
                FilterWildCard);

            J1587SendMessage sendMessage = new J1587SendMessage(new byte[] {
                                                Defines.PCMD_TESTER, GetTimesRequestPid, 3, mid, 0, 128 }, 1);

            var (returnCode, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, localComStruct, myFilter);
            if (returnCode != ReturnCode.Ok)
                return returnCode;

            // A wrong PID is logged and returns an error. Otherwise success needs bit 0x80 set and
            // bit 0x40 clear in reply byte 4; any other mix returns WantedDataNotSetErr.
            if (mailboxMessage?.Message[1] != GetTimesResponsePid)
            {
                log.Error("M2017 C0001:{0}", mailboxMessage?.Message[1] ?? 0);
                return ReturnCode.UnexpectedApciErr;
            }

            // Check the request bits of the returned DCC
            if ((mailboxMessage.Message[4] & (DccRequestGet | DccFaultInactive)) == 128)
                return ReturnCode.Ok;
            else
                return ReturnCode.WantedDataNotSetErr;
        }

        /// <summary>
        /// Turns a standard fault back into the on-page identifier and get-DCC used in its time
        /// request. Example: identifier 356, SID, FMI 5 gives byte 100 and DCC 0xC0|0x10|5 = 0xD5,
        /// with the page bit clear.
        /// </summary>
        private static (byte uchIdentifierOnPage, byte uchDiagnosticCodeCharacter)
            GetDccAndIdentifierOnPageForFault(FaultCode faultCode)
        {
            bool lowChar = false;
            byte uchIdentifier;

            // Identifiers up to 255 are first-page entries and get the page bit; larger ones are
            // moved down by 256.
            if (faultCode.Identifier <= 0xff)
            {
                lowChar = true;
                uchIdentifier = (byte)faultCode.Identifier;
            }
            else
                uchIdentifier = (byte)(faultCode.Identifier - PageOffset);

            byte uchFaultType = faultCode.Type;
            bool type = uchFaultType == SidFault;
            // lowChar fills the isPage1 parameter and the SID flag fills the lowChar parameter, so
            // they set the page bit and the SID bit respectively.
            byte uchDiagnosticCodeCharacter = GetDiagnosticCodeCharForGet(faultCode.Fmi, lowChar, type);

            return (uchIdentifier, uchDiagnosticCodeCharacter);
        }

        /// <summary>
        /// Same as the standard version after removing the page pair offset. Example: 1290 with
        /// offset 1024 leaves 266, which is above 255, so the byte is 10 and the page bit stays
        /// clear.
        /// </summary>
        private static (byte uchIdentifierOnPage, byte uchDiagnosticCodeCharacter)
             GetDccAndIdentifierOnPageForExtendedFault(FaultCode faultCode, uint ulOffset)
        {
            bool lowChar = false;
            byte uchIdentifier;

            if (faultCode.Identifier - ulOffset <= 0xff)
            {
                lowChar = true;
                uchIdentifier = (byte)(faultCode.Identifier - ulOffset);
            }
            else
                uchIdentifier = (byte)(faultCode.Identifier - ulOffset - PageOffset);

            byte uchFaultType = faultCode.Type;
            bool type = uchFaultType == ExtendedSidFault;
            byte uchDiagnosticCodeCharacter = GetDiagnosticCodeCharForGet(faultCode.Fmi, lowChar, type);

            return (uchIdentifier, uchDiagnosticCodeCharacter);
        }

        /// <summary>
        /// Combines the request-type bits, the page bit (from isPage1), the SID bit (from lowChar)
        /// and the low four FMI bits. For a get on page 1, SID, FMI 3 this gives 0xC0|0x20|0x10|3 =
        /// 0xF3.
        /// </summary>
        private static byte GetDiagnosticCodeChar(byte requestType, byte fmi, bool isPage1, bool lowChar)
        {
            byte diagnosticCodeChar = requestType;
            if (isPage1)
                diagnosticCodeChar |= DccPage1BitSet;

            if (lowChar)
                diagnosticCodeChar |= DccSidBitSet;

            diagnosticCodeChar |= (byte)(fmi & DccFourBitFilter);
            return diagnosticCodeChar;
        }

        /// <summary>
        /// Uses the clear request bits, 0x40.
        /// </summary>
        private static byte GetDiagnosticCodeCharForClear(byte fmi, bool isPage1, bool lowChar)
        {
            return GetDiagnosticCodeChar(DccRequestClear, fmi, isPage1, lowChar);
        }

        /// <summary>
        /// Uses the get request bits, 0xC0, the same value the time requests send.
        /// </summary>
        private static byte GetDiagnosticCodeCharForGet(byte fmi, bool isPage1, bool lowChar)
        {
            return GetDiagnosticCodeChar(DccRequestGet, fmi, isPage1, lowChar);
        }

        /// <summary>
        /// Accepts only entries from the extended read (types 2 and 3) and builds their clear DCC.
        /// </summary>
        private static ReturnCode GetDiagnosticCodeCharacterForExtendedClear(FaultCode pFaultCodeStruct, byte uchPage, out byte uchDiagnosticCodeCharacter)
        {
            if (pFaultCodeStruct.Type != ExtendedPidFault && pFaultCodeStruct.Type != ExtendedSidFault)
            {
                uchDiagnosticCodeCharacter = 0;
                return ReturnCode.InvalidDataErr;
            }

            var isPSID = (pFaultCodeStruct.Type == ExtendedSidFault);
            // True for the first page of each pair, which sets the page bit in the DCC.
            var tmpLowChar = (uchPage == 1 || uchPage == 5 || uchPage == 7);

            uchDiagnosticCodeCharacter = GetDiagnosticCodeCharForClear(pFaultCodeStruct.Fmi, tmpLowChar, isPSID);
            return ReturnCode.Ok;
        }

        /// <summary>
        /// Clears one standard fault through a PID 195 request carrying its on-page identifier and
        /// a clear DCC. Success needs the PID 196 reply to echo both bytes.
        /// </summary>
        internal static ReturnCode ClearSingleFaultCode(ApciCommunication.Port myPort, byte mid,
                                                    FaultCode pFaultCodeStruct, ref ComProps pInComStruct)
        {
            if (null == myPort)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_CLEAR_SINGLE_FAULT_CODE)
                return ReturnCode.NotAllowedErr;

            if (pFaultCodeStruct == null)
                return ReturnCode.InvalidDataErr;

            ComProps localComStruct = pInComStruct;
            if (localComStruct.numberOfRetries != byte.MaxValue)
                localComStruct.numberOfRetries++;

            // The FMI must fit the four DCC bits.
            if (pFaultCodeStruct.Fmi > 15)
                return ReturnCode.InvalidDataErr;

            // Only the standard types 0 and 1 are accepted; extended entries must go through
            // ClearSingleExtendedFaultCode.
            if (pFaultCodeStruct.Type > 1)
                return ReturnCode.InvalidDataErr;

            byte uchDiagnosticCodeCharacter;
            byte uchIdentifier;
            bool type = pFaultCodeStruct.Type == SidFault;

            // Identifiers 0 to 255 are on page 1, 256 to 511 on page 2, and anything larger is
            // rejected.
            if (pFaultCodeStruct.Identifier <= 0xff)
            {
                uchDiagnosticCodeCharacter = GetDiagnosticCodeCharForClear(pFaultCodeStruct.Fmi, true, type);
                uchIdentifier = (byte)pFaultCodeStruct.Identifier;
            }
            else if (pFaultCodeStruct.Identifier <= 511)
            {
                uchDiagnosticCodeCharacter = GetDiagnosticCodeCharForClear(pFaultCodeStruct.Fmi, false, type);
                uchIdentifier = (byte)(pFaultCodeStruct.Identifier - PageOffset);
            }
            else
                return ReturnCode.InvalidDataErr;

            // Fault codes are cleared with the Identifier and DCC found with
            // communication PID 195

            // Response: 172 196 2 (ID) (DCC)
            J1587SendMessage sendMessage = new J1587SendMessage(new byte[]
                        { Defines.PCMD_TESTER, GetTimesRequestPid, 3, mid, uchIdentifier, uchDiagnosticCodeCharacter }, 1);

            J1587.MailboxFilter myFilter = new J1587.MailboxFilter(
                (ushort)mid,
                (ushort)GetTimesResponsePid,
                FilterWildCard,
                FilterWildCard,
                FilterWildCard);

            // The retry count, raised by one, is the attempt limit, as in the reads.
            var (returnCode, mailboxMessage) = GetMailboxMessage(myPort, sendMessage, localComStruct, myFilter);
            if (returnCode != ReturnCode.Ok)
                return returnCode;

            if (mailboxMessage?.Message[1] != GetTimesResponsePid)
            {
                log.Error("M2017 C0001:{0}", mailboxMessage?.Message[1] ?? 0);
                return ReturnCode.UnexpectedApciErr;
            }

            // A clear reply holds exactly two payload bytes: the identifier and the DCC.
            if (mailboxMessage.Message[2] != 2)
                return ReturnCode.InvalidResponseErr;

            // A reply that echoes other values means the ECU did not clear this fault.
            if (mailboxMessage.Message[3] != uchIdentifier ||
                mailboxMessage.Message[4] != uchDiagnosticCodeCharacter)
                return ReturnCode.WantedDataNotSetErr;

            return ReturnCode.Ok;
        }
        /// <summary>
        /// Clears one extended fault by wrapping the PID 195 clear request in the page command for
        /// its page pair. It accepts either the page-shifted PID 196 reply or a reply carrying 226
        /// in the page command position.
        /// </summary>
        internal static ReturnCode ClearSingleExtendedFaultCode(ApciCommunication.Port myPort, byte mid,
                                                    FaultCode pFaultCodeStruct, ref ComProps pInComStruct)
        {
            ReturnCode lResult;

            if (null == myPort)
                return ReturnCode.InvalidHandleErr;

            if (!Authorization.ENABLE_CLEAR_SINGLE_EXTENDED_FAULT_CODE)
                return ReturnCode.NotAllowedErr;

            if (pFaultCodeStruct == null)
                return ReturnCode.InvalidDataErr;

            ComProps localComStruct = pInComStruct;
            if (localComStruct.numberOfRetries != byte.MaxValue)
                localComStruct.numberOfRetries++;

            // Example: identifier 1290 gives 1290/256 + 1 = page 6 and on-page byte 1290 - 1280 =
            // 10.
            byte uchPage = (byte)(pFaultCodeStruct.Identifier / PageOffset + 1);
            byte uchIdentifierOnPage = (byte)(pFaultCodeStruct.Identifier - (PageOffset * (uchPage - 1)));

            // Refuses pages outside 1–2, 5–6 and 7–8, and supplies the page command and the offset
            // for the reply filter.
            lResult = GetPcmdAndOffsetForClear(uchPage, out byte uchPcmd, out uint ulOffset);
            if (lResult != ReturnCode.Ok)
                return lResult;

            if (pFaultCodeStruct.Fmi > 15)
                return ReturnCode.InvalidDataErr;

            // The DCC carries the page bit only when uchPage is the first page of its pair.
            lResult = GetDiagnosticCodeCharacterForExtendedClear(pFaultCodeStruct, uchPage, out byte uchDiagnosticCodeCharacter);
            if (lResult != ReturnCode.Ok)
                return lResult;

            // Fault codes are cleared with the Identifier and DCC found with
            // communication PID 195 embedded in PID 254

            J1587SendMessage Message = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, mid, 6, uchPcmd,
                                                    GetTimesRequestPid, 3, mid, uchIdentifierOnPage, uchDiagnosticCodeCharacter }, 1);


            // A separate retry loop is needed because this call uses the SendReceive overload that
            // takes a filter array; the stop rule is the same as in GetMailboxMessage.
            lResult = ReturnCode.CommevCommErr;
            byte retransmit = localComStruct.numberOfRetries;
            // Four filters in two identical pairs. One form matches the page-shifted PID 196
            // reply, and the other matches 226 in the page command position with the PID field
            // left open.
            J1587.MailboxFilter[] MyFilter = new J1587.MailboxFilter[] {
                new J1587.MailboxFilter(
                    (ushort)mid,
                    Defines.BID_ACTECU,
                    Defines.PCMD_TESTER,
                    (ushort)uchPcmd,
                    (ushort)(GetTimesResponsePid + ulOffset)),
                new J1587.MailboxFilter(
                    (ushort)mid,
                    Defines.BID_ACTECU,
                    Defines.PCMD_TESTER,
                    226,
                    FilterWildCard),
                new J1587.MailboxFilter(
                    (ushort)mid,
                    Defines.BID_ACTECU,
                    Defines.PCMD_TESTER,
                    (ushort)uchPcmd,
                    (ushort)(GetTimesResponsePid + ulOffset)),
                new J1587.MailboxFilter(
                    (ushort)mid,
                    Defines.BID_ACTECU,
                    Defines.PCMD_TESTER,
                    226,
                    FilterWildCard)
            };

            J1587ReceiveMessage lReceiveMessage = null;
            // SendReceive takes the inner Filter values, not the MailboxFilter wrappers.
            J1587.MailboxFilter.Filter[] filterFilter = MyFilter.Select((f) => f.filter).ToArray();

            while ((lResult == ReturnCode.CommevCommErr ||
                lResult == ReturnCode.J1587TransmitBusy)
                && retransmit > 0)
            {
                lResult = myPort.SendReceive(Message, localComStruct.sendTimeout, filterFilter, (byte)filterFilter.Length, localComStruct.receiveTimeout,
                                                out lReceiveMessage);
                retransmit--;
            }
            if (lResult != ReturnCode.Ok)
                return lResult;
            // Only a successful receive reaches the content check.
            return CheckClearExtendedResponse(lReceiveMessage, uchIdentifierOnPage, uchDiagnosticCodeCharacter);
        }

        /// <summary>
        /// Checks a page-wrapped clear reply. It must be exactly 9 bytes long, name a known page
        /// command at byte 4, carry PID 196 with a two-byte payload, and echo the identifier and
        /// DCC.
        /// </summary>
        private static ReturnCode CheckClearExtendedResponse(J1587ReceiveMessage mailboxMessage, byte uchIdentifierOnPage, byte uchDiagnosticCodeCharacter)
        {
            // A missing or wrong-sized reply is logged with byte 4 if there is one, otherwise 0.
            if (mailboxMessage == null || mailboxMessage.Message == null || mailboxMessage.Length != 9)
            {
                log.Error("M2035 C0001:{0}", mailboxMessage?.Message?[4] ?? 0);
                return ReturnCode.UnexpectedApciErr;
            }

            // Byte 4 holds the page command, or 226 for a refused request.
            switch (mailboxMessage.Message[4])
            {
                case Page1and2Pcmd:
                case Page5and6Pcmd:
                case Page7and8Pcmd:
                    {
                        if (mailboxMessage.Message[5] != GetTimesResponsePid)
                        {
                            log.Error("M2035 C0003:{0}", mailboxMessage.Message[5]);
                            return ReturnCode.UnexpectedApciErr;
                        }

                        // Byte 3 must be the page command length 5 and byte 6 the inner payload
                        // length 2.
                        if (mailboxMessage.Message[3] != 5 || mailboxMessage.Message[6] != 2)
                            return ReturnCode.InvalidResponseErr;

                        if (mailboxMessage.Message[7] != uchIdentifierOnPage ||
                            mailboxMessage.Message[8] != uchDiagnosticCodeCharacter)
                            return ReturnCode.WantedDataNotSetErr;

                        break;
                    }

                case 226: // NAK
                    return ReturnCode.RemoteNakErr;

                default:
                    log.Error("M2035 C0001:{0}", mailboxMessage.Message[4]);
                    return ReturnCode.UnexpectedApciErr;
            }

            return ReturnCode.Ok;
        }

        /// <summary>
        /// Maps either page of a pair to its page command and to the offset of the pair's first
        /// page; these match GetPPidPageOffset for pages 1, 5 and 7. Pages 3, 4 and anything above
        /// 8 return InvalidDataErr.
        /// </summary>
        private static ReturnCode GetPcmdAndOffsetForClear(byte uchPage, out byte uchPcmd, out uint ulOffset)
        {
            uchPcmd = 0;
            ulOffset = 0;

            switch (uchPage)
            {
                case 1:
                case 2:
                    {
                        uchPcmd = Page1and2Pcmd;
                        break;
                    }

                case 5:
                case 6:
                    {
                        uchPcmd = Page5and6Pcmd;
                        ulOffset = PageOffset * 4;
                        break;
                    }

                case 7:
                case 8:
                    {
                        uchPcmd = Page7and8Pcmd;
                        ulOffset = PageOffset * 6;
                        break;
                    }

                default:
                    return ReturnCode.InvalidDataErr;
            }

            return ReturnCode.Ok;
        }
    }
}
