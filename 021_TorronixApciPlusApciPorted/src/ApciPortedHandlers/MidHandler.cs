/*
 * Finds ECUs on a J1587 port and decodes their identification replies into MidInfo records.
 * GetFirstMidExcl can first listen passively to learn which MIDs are talking. It then broadcasts
 * the 0xF3 request and asks each new responder for its 0xEA reply, passing both raw messages to
 * GetMidInfo. The results go into the static MyMidList, and GetNextMid then walks that list
 * through _myMidListPointer. GetSingleMid runs the same two requests for one MID, and
 * ReadSubPartNumber is a separate request and reply query. Because the list and pointer are
 * static, every caller shares them and each discovery overwrites them.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    internal static class MidHandler
    {
        /// <summary>
        /// Filled from index 0 by GetFirstMidExcl, one slot per ECU that answered. Slots past the
        /// latest count keep whatever an earlier call left there, but GetNextMid never reaches
        /// them.
        /// </summary>
        private static readonly MidInfo[] MyMidList = new MidInfo[50];

        private static readonly PrivateLog log = new(typeof(MidHandler));

        /// <summary>
        /// Index of the MyMidList entry handed out last. GetFirstMidExcl sets it to count minus
        /// one, and GetNextMid decrements it before each read, so 0 means the list is used up.
        /// </summary>
        private static byte _myMidListPointer;

        /// <summary>
        /// Stored in MidInfo.Architecture by GetArchitecture. The VTC_J1587 value makes the parsers
        /// require alphanumeric fields, split 11-character part fields into part number and issue,
        /// and read serial number, date and Ds1/Ds2 fields.
        /// </summary>
        internal const byte APCI_ARCHITECTURE_UNKNOWN = 0;
        internal const byte APCI_ARCHITECTURE_VTC_J1587 = 1;

        /// <summary>
        /// Returns OK with count 0 and a null midInfo when nothing answers. Only send failures, an
        /// unexpected reply code, a failed mailbox read or an exception make it return an error,
        /// and each of these paths deletes the mailbox and disposes the semaphore first.
        /// </summary>
        internal static ReturnCode GetFirstMidExcl(Port myPort, ComProps comProps, uint ecuDetectionTimeout, uint pid243Timeout, out MidInfo midInfo, uint noOfMIDsToExclude, uint[] MIDsToExclude, out int count)
        {
            bool checkDone;
            bool[] MIDsMayBeActive = new bool[256];
            bool[] MIDreceivedInfo = new bool[256];
            byte midCount;
            byte midInfoMailboxNumber;
            ReturnCode returnValue;
            byte newMailbox;
            byte retryRounds;
            byte[][] uchHwMessage = new byte[50][];
            byte[] uchHwMessageLength = new byte[50];
            byte[][] uchSwMessage = new byte[50][];
            byte[] uchSwMessageLength = new byte[50];
            uint newTimeToTimeout;
            bool receivedMessage = false;

            if (myPort == null)
            {
                count = 0;
                midInfo = null;
                return ReturnCode.APCI_ERR_NOT_INITIALIZED;
            }

            if (!Authorization.ENABLE_GET_FIRST_MID)
            {
                count = 0;
                midInfo = null;
                return ReturnCode.APCI_ERR_UNAVAILABLE_COMMAND;
            }

            J1587SendMessage outMessageJ1587;

            // The retry count becomes the number of attempts, so 2 gives 3 tries. 0xFF is left as
            // it is because the byte would otherwise wrap to 0, and then the send loops below
            // would not run at all.
            var comPropsTmp = comProps;
            if (comPropsTmp.numberOfRetries != 0xFF)
            {
                comPropsTmp.numberOfRetries++;
            }

            var tempComProps = comPropsTmp;

            for (int i = 0; i < 256; i++)
            {
                MIDsMayBeActive[i] = false;
                MIDreceivedInfo[i] = false;
            }

            // Passive phase: when a detection time is given, every MID heard on the bus during
            // that time is marked as possibly active, even if it never answers the request.
            if (ecuDetectionTimeout > 0)
            {
                myPort.MailboxCreate(null, 6000, 1, out midInfoMailboxNumber);
                myPort.MailBoxClearFilters(midInfoMailboxNumber);
                myPort.MailboxSetCount(midInfoMailboxNumber, 6000);

                // The broadcast waits for no answers itself. Traffic is gathered only by draining
                // the mailbox after the sleep.
                outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, 0x00, 0xF3],1)
                {
                    MailboxNumber = 0xFF,
                    NumberOfWantedAnswers = 0,
                };

                returnValue = ReturnCode.APCI_ERR_UNKNOWN;
                newMailbox = tempComProps.numberOfRetries;
                // Retries only while the result stays UNKNOWN. Any other error ends the loop and
                // is returned below.
                while (returnValue == ReturnCode.APCI_ERR_UNKNOWN && newMailbox > 0)
                {
                    myPort.SetSendTimeout(outMessageJ1587, tempComProps.sendTimeout);
                    returnValue = myPort.SendMessage(outMessageJ1587);
                    newMailbox--;
                }

                if (returnValue != ReturnCode.APCI_ERR_OK)
                {
                    myPort.MailBoxDelete(midInfoMailboxNumber);
                    count = 0;
                    midInfo = null;

                    return returnValue;
                }

                // Blocks the calling thread for the whole detection time so that bus traffic can
                // build up in the mailbox.
                Thread.Sleep((int)ecuDetectionTimeout);

                myPort.MailboxSetCount(midInfoMailboxNumber, 0);

                returnValue = myPort.MailboxGetNextMessage(midInfoMailboxNumber, out J1587ReceiveMessage inMessageJ1587);

                while (returnValue == ReturnCode.APCI_ERR_OK)
                {
                    bool mayBeActive = true;

                    // Byte 0 is the sender MID and indexes the 256-entry flag arrays directly.
                    // Messages with a zero CsOk and the tester's own messages are ignored.
                    if (inMessageJ1587.CsOk != 0 && inMessageJ1587.Message[0] != Defines.PCMD_TESTER)
                    {
                        // Linear scan of the exclusion list. noOfMIDsToExclude is used as the
                        // bound, so it must not exceed the length of MIDsToExclude.
                        for (uint MIDCount = 0; MIDCount < noOfMIDsToExclude; MIDCount++)
                        {
                            if (inMessageJ1587.Message[0] == MIDsToExclude[MIDCount])
                            {
                                mayBeActive = false;
                            }
                        }

                        if (mayBeActive)
                        {
                            MIDsMayBeActive[inMessageJ1587.Message[0]] = true;
                        }
                    }

                    returnValue = myPort.MailboxGetNextMessage(midInfoMailboxNumber, out inMessageJ1587);
                }

                myPort.MailBoxDelete(midInfoMailboxNumber);
            }

            // A length of 0 marks a slot whose 0xEA reply never arrived. GetMidInfo then skips the
            // software part for that slot.
            for (midCount = 0; midCount < 50; midCount++)
            {
                uchSwMessageLength[midCount] = 0;
                uchHwMessageLength[midCount] = 0;
            }

            midCount = 0;

            // The loop below waits on this semaphore before each mailbox read, so it serves as the
            // signal that a message has arrived.
            var semaphoreSlim = new SemaphoreSlim(0, 3000);
            myPort.MailboxCreate(semaphoreSlim, 3000, 0, out midInfoMailboxNumber);
            myPort.MailBoxClearFilters(midInfoMailboxNumber);
            var midInfoFilter = new MailboxFilter(9999, 9999, 9999, 9999, 9999);
            myPort.MailBoxAddFilter(midInfoMailboxNumber, ref midInfoFilter.filter);

            // Same broadcast as before, but now it is routed to the filtered mailbox and may
            // collect up to 3000 answers.
            outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, 0x00, 0xF3], 1)
            {
                MailboxNumber = midInfoMailboxNumber,
                NumberOfWantedAnswers = 3000
            };

            returnValue = ReturnCode.APCI_ERR_UNKNOWN;
            newMailbox = tempComProps.numberOfRetries;
            while (returnValue == ReturnCode.APCI_ERR_UNKNOWN && newMailbox > 0)
            {
                myPort.SetSendTimeout(outMessageJ1587, tempComProps.sendTimeout);
                returnValue = myPort.SendMessage(outMessageJ1587);
                newMailbox--;
            }

            if (returnValue != ReturnCode.APCI_ERR_OK)
            {
                myPort.MailBoxDelete(midInfoMailboxNumber);
                semaphoreSlim.Dispose();
                count = 0;
                midInfo = null;
                return returnValue;
            }

            myPort.APCIGetSystemTime(out var apciGetSysTimeTimestamp);

            // The deadline is measured in APCI system time. retryRounds uses the same attempt
            // count as the sends, so a retry count of 1 allows 2 directed rounds.
            newTimeToTimeout = apciGetSysTimeTimestamp + pid243Timeout;
            retryRounds = tempComProps.numberOfRetries;
            checkDone = false;

            while (!checkDone)
            {
                myPort.APCIGetSystemTime(out apciGetSysTimeTimestamp);

                // When the deadline passes, each MID marked active but still lacking an 0xF3 reply
                // gets a directed request. Discovery ends when no such MID is left or when the
                // rounds run out.
                if (apciGetSysTimeTimestamp >= newTimeToTimeout)
                {
                    if (retryRounds == 0)
                    {
                        checkDone = true;
                        continue;
                    }

                    bool tryAgain = false;

                    for (int i = 0; i < 256; i++)
                    {
                        if (!MIDreceivedInfo[i] && MIDsMayBeActive[i])
                        {
                            outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, (byte)0x80, (byte)0xF3, (byte)i], 1)
                            {
                                MailboxNumber = 255,
                                NumberOfWantedAnswers = 0,
                            };

                            returnValue = ReturnCode.APCI_ERR_UNKNOWN;
                            newMailbox = tempComProps.numberOfRetries;
                            while (returnValue == ReturnCode.APCI_ERR_UNKNOWN && newMailbox > 0)
                            {
                                myPort.SetSendTimeout(outMessageJ1587, tempComProps.sendTimeout);
                                returnValue = myPort.SendMessage(outMessageJ1587);
                                newMailbox--;
                            }

                            if (returnValue != ReturnCode.APCI_ERR_OK)
                            {
                                myPort.MailBoxDelete(midInfoMailboxNumber);
                                semaphoreSlim.Dispose();
                                count = 0;
                                midInfo = null;
                                return returnValue;
                            }

                            tryAgain = true;
                        }
                    }

                    if (!tryAgain)
                    {
                        checkDone = true;
                        continue;
                    }

                    myPort.APCIGetSystemTime(out apciGetSysTimeTimestamp);

                    newTimeToTimeout = apciGetSysTimeTimestamp + pid243Timeout;
                    retryRounds--;
                }

                try
                {
                    // A false result just loops back to the deadline check, so the directed
                    // retries above still happen when the bus is silent.
                    receivedMessage = semaphoreSlim.Wait((int)pid243Timeout);
                    if (receivedMessage)
                    {
                        if (myPort.MailboxGetNextMessage(midInfoMailboxNumber, out J1587ReceiveMessage inMessageJ1587) == ReturnCode.APCI_ERR_OK)
                        {
                            // The continue here, and the ones below, skip to the next wait.
                            // Repeated replies from a MID that was already handled are dropped.
                            if (MIDreceivedInfo[inMessageJ1587.Message[0]] || inMessageJ1587.Message[0] == Defines.PCMD_TESTER)
                            {
                                continue;
                            }

                            bool mayBeActive = true;
                            for (int MIDCount = 0; MIDCount < noOfMIDsToExclude; MIDCount++)
                            {
                                if (inMessageJ1587.Message[0] == MIDsToExclude[MIDCount])
                                {
                                    mayBeActive = false;
                                }
                            }

                            if (!mayBeActive)
                            {
                                continue;
                            }

                            // Any sender that is not excluded is marked active, even when its
                            // message is not an 0xF3 reply. That makes it a target of the next
                            // directed round.
                            MIDsMayBeActive[inMessageJ1587.Message[0]] = true;

                            if (inMessageJ1587.Message[1] != 0xF3)
                            {
                                continue;
                            }

                            // The 0xF3 reply is stored at slot midCount. midCount only advances
                            // after the 0xEA step, so the hardware and software messages of one
                            // ECU share the same index.
                            MIDreceivedInfo[inMessageJ1587.Message[0]] = true;

                            uchHwMessage[midCount] = new byte[inMessageJ1587.Length];
                            Array.Copy(inMessageJ1587.Message, uchHwMessage[midCount], inMessageJ1587.Length);
                            uchHwMessageLength[midCount] = inMessageJ1587.Length;

                            // Limits the reply to 0xEA messages from the MID that just answered.
                            midInfoFilter = new MailboxFilter(inMessageJ1587.Message[0], 0xEA, 9999, 9999, 9999);

                            outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, 0x80, 0xEA, inMessageJ1587.Message[0]],1);
                            ReturnCode returnCode = ReturnCode.APCI_ERR_UNKNOWN;
                            newMailbox = tempComProps.numberOfRetries;
                            // Unlike the send-only loops, this one also retries after a timeout,
                            // up to the attempt count.
                            while ((returnCode == ReturnCode.APCI_ERR_UNKNOWN || returnCode == ReturnCode.APCI_ERROR_TIMEOUT) && newMailbox > 0)
                            {
                                returnCode = myPort.SendReceive(outMessageJ1587, tempComProps.sendTimeout, midInfoFilter, tempComProps.receiveTimeout, out inMessageJ1587);
                                newMailbox--;
                            }

                            switch (returnCode)
                            {
                                case ReturnCode.APCI_ERR_OK:
                                    if (inMessageJ1587.Message[1] == 0xEA)
                                    {
                                        uchSwMessage[midCount] = new byte[inMessageJ1587.Length];
                                        Array.Copy(inMessageJ1587.Message, uchSwMessage[midCount], inMessageJ1587.Length);
                                        uchSwMessageLength[midCount] = inMessageJ1587.Length;

                                        // Falls through so that a success and a final timeout
                                        // share the same bookkeeping.
                                        goto case ReturnCode.APCI_ERROR_TIMEOUT;
                                    }

                                    myPort.MailBoxDelete(midInfoMailboxNumber);
                                    semaphoreSlim.Dispose();

                                    log.Error("M2003 C0001:{0}", inMessageJ1587 != null ? inMessageJ1587.Message[1] : 0);
                                    count = 0;
                                    midInfo = null;

                                    return ReturnCode.APCI_ERR_NOK_OTHER;
                                // Also reached on a timeout, so an ECU without an 0xEA reply is
                                // still counted, with a software length of 0.
                                case ReturnCode.APCI_ERROR_TIMEOUT:
                                    midCount++;

                                    myPort.APCIGetSystemTime(out apciGetSysTimeTimestamp);

                                    // Once every MID known to be active has been counted, the wait
                                    // shrinks to 1000 ms so the loop can finish quickly. Example:
                                    // with 3000 ms and 2 active MIDs, the second ECU counted cuts
                                    // the wait to 1000 ms.
                                    if (pid243Timeout > 1000)
                                    {
                                        int tempSwMsg = MIDsMayBeActive.Count(b => b);

                                        if (midCount >= tempSwMsg)
                                        {
                                            pid243Timeout = 1000;
                                        }
                                    }

                                    // Each handled ECU restarts the deadline, so discovery ends
                                    // only after a full quiet period.
                                    newTimeToTimeout = apciGetSysTimeTimestamp + pid243Timeout;
                                    break;
                                default:
                                    myPort.MailBoxDelete(midInfoMailboxNumber);
                                    semaphoreSlim.Dispose();
                                    count = 0;
                                    midInfo = null;

                                    return returnCode;
                            }
                        }
                        else
                        {
                            myPort.MailBoxDelete(midInfoMailboxNumber);
                            semaphoreSlim.Dispose();

                            log.Error("M2003 C0002:{0}", (uint)returnValue);
                            count = 0;
                            midInfo = null;

                            return ReturnCode.APCI_ERR_NOK_OTHER;
                        }
                    }
                }
                catch (Exception)
                {
                    myPort.MailBoxDelete(midInfoMailboxNumber);
                    semaphoreSlim.Dispose();

                    log.Error("M2003 C0003:{0}", Convert.ToUInt32(receivedMessage));

                    count = 0;
                    midInfo = null;

                    return ReturnCode.APCI_ERR_NOK_OTHER;
                }
            }

            myPort.MailBoxDelete(midInfoMailboxNumber);
            semaphoreSlim.Dispose();
            // Slots without an 0xEA reply pass a null array with length 0, which GetMidInfo's
            // length check skips before any indexing.
            for (int i = 0; i < midCount; i++)
            {
                GetMidInfo(uchSwMessage[i], uchSwMessageLength[i], uchHwMessage[i], uchHwMessageLength[i], out MyMidList[i]);
            }

            if (midCount != 0)
            {
                // Hands out the last entry first, and GetNextMid then walks backwards. Example:
                // with 3 ECUs this returns slot 2, later calls return 1 and then 0, and the call
                // after that gets NO_MORE_DATA.
                _myMidListPointer = (byte)(midCount - 1);
                midInfo = MyMidList[_myMidListPointer];

                count = midCount;
            }
            else
            {
                _myMidListPointer = 0;

                count = 0;
                midInfo = null;
            }

            return ReturnCode.APCI_ERR_OK;
        }

        /// <summary>
        /// Builds a MidInfo from a raw 0xF3 reply (hw) and an optional 0xEA reply (sw). Every text
        /// field starts empty, so fields that cannot be parsed stay empty. uchHwMessage must hold
        /// at least one byte, because Mid is read from index 0 before any checks.
        /// </summary>
        public static void GetMidInfo(byte[] uchSwMessage, byte uchSwMessageLength, byte[] uchHwMessage, byte uchHwMessageLength, out MidInfo outMidStruct)
        {
            outMidStruct = new MidInfo
            {
                Mid = uchHwMessage[0],
                HwPartNumber = string.Empty,
                HwIssue = string.Empty,
                SwPartNumber = string.Empty,
                SwIssue = string.Empty,
                Make = string.Empty,
                Architecture = 0,
                SerialNumber = string.Empty,
                Year = 0,
                Month = 0,
                Day = 0,
                Ds1PartNumber = string.Empty,
                Ds1Issue = string.Empty,
                Ds2PartNumber = string.Empty,
                Ds2Issue = string.Empty,
                RawHwInfo = string.Empty,
                RawSwInfo = string.Empty
            };

            byte pos;

            // Takes the bytes from index 4 up to the given length and replaces non-printable bytes
            // with '?' before decoding.
            byte[] hwMessageTemp = uchHwMessage.Take(uchHwMessageLength).Skip(4).ToArray();

            MakePrintable(hwMessageTemp);

            string swMessageStr = Encoding.Latin1.GetString(hwMessageTemp, 0, hwMessageTemp.Length);

            // Both messages are parsed only when byte 2 equals the length minus 3. The 10-byte
            // minimum makes sure that index 9 exists.
            if (uchHwMessageLength >= 10 && uchHwMessage[2] == uchHwMessageLength - 3)
            {
                // A '*' at index 9 means bytes 4 to 8 are the 5-character make. Without it, Make
                // stays empty and the architecture is unknown.
                if (uchHwMessage[9] == '*')
                {
                    outMidStruct.Make = swMessageStr[..5];
                }

                outMidStruct.Architecture = GetArchitecture(outMidStruct.Make);

                // For non-VTC ECUs the raw printable text after the first '*' is kept as it is.
                if (outMidStruct.Architecture != APCI_ARCHITECTURE_VTC_J1587)
                {
                    int index = swMessageStr.IndexOf('*');

                    if (index >= 0 && index < swMessageStr.Length)
                    {
                        outMidStruct.RawHwInfo = swMessageStr[(index + 1)..];
                    }
                }

                // Parsing starts at index 10, just past the make separator. pos returns one past
                // the '*' that ends the part field.
                pos = GetPartNumberAndIssue(uchHwMessage, uchHwMessageLength, 10, outMidStruct.Architecture,
                    out var partNumber, out var issue);

                outMidStruct.HwPartNumber = partNumber;
                outMidStruct.HwIssue = issue;

                if (pos < uchHwMessageLength)
                {
                    // Serial number and date follow the hardware part field, and they are read
                    // only for the VTC architecture.
                    if (outMidStruct.Architecture == APCI_ARCHITECTURE_VTC_J1587)
                    {
                        GetSerialNumberAndDate(uchHwMessage, uchHwMessageLength, pos, out var serialNumber, out var year,
                            out var month, out var day);

                        outMidStruct.SerialNumber = serialNumber;
                        outMidStruct.Year = year;
                        outMidStruct.Month = month;
                        outMidStruct.Day = day;
                    }
                }
            }

            // Same length check as for the hw message. The short-circuit keeps a null sw array
            // with length 0 from being indexed.
            if (uchSwMessageLength >= 3 && uchSwMessage[2] == uchSwMessageLength - 3)
            {
                if (outMidStruct.Architecture != APCI_ARCHITECTURE_VTC_J1587 && uchSwMessageLength > 3)
                {
                    // The raw software text begins at index 3, right after the header bytes.
                    byte[] swInfo = uchSwMessage.Take(uchSwMessageLength).Skip(3).ToArray();

                    MakePrintable(swInfo);

                    outMidStruct.RawSwInfo = Encoding.Latin1.GetString(swInfo, 0, swInfo.Length);
                }

                pos = GetPartNumberAndIssue(uchSwMessage, uchSwMessageLength, 3, outMidStruct.Architecture, out var partNumber, out var issue);
                outMidStruct.SwPartNumber = partNumber;
                outMidStruct.SwIssue = issue;

                // The Ds1 and Ds2 fields are read only for VTC ECUs that reported a software
                // issue.
                if (outMidStruct.Architecture != APCI_ARCHITECTURE_VTC_J1587 || string.IsNullOrEmpty(outMidStruct.SwIssue))
                {
                    return;
                }

                // Each further field starts just after the '*' that ended the previous one, so a
                // message with fewer fields leaves Ds2 empty.
                if (pos < uchSwMessageLength)
                {
                    pos = GetPartNumberAndIssue(uchSwMessage, uchSwMessageLength, pos, outMidStruct.Architecture, out var ds1PartNumber, out var ds1Issue);
                    outMidStruct.Ds1PartNumber = ds1PartNumber;
                    outMidStruct.Ds1Issue = ds1Issue;
                }

                if (pos < uchSwMessageLength)
                {
                    GetPartNumberAndIssue(uchSwMessage, uchSwMessageLength, pos, outMidStruct.Architecture, out var ds2PartNumber, out var ds2Issue);

                    outMidStruct.Ds2PartNumber = ds2PartNumber;
                    outMidStruct.Ds2Issue = ds2Issue;
                }
            }

            return;
        }

        /// <summary>
        /// Steps backwards through the list built by GetFirstMidExcl. Before any discovery, or
        /// after one that found nothing, the pointer is 0 and the result is NO_MORE_DATA.
        /// </summary>
        internal static ReturnCode GetNextMid(Port myPort, out MidInfo pMidStruct)
        {
            pMidStruct = null;

            if (myPort == null)
            {
                return ReturnCode.APCI_ERR_NOT_INITIALIZED;
            }

            if (!Authorization.ENABLE_GET_NEXT_MID)
            {
                return ReturnCode.APCI_ERR_UNAVAILABLE_COMMAND;
            }

            if (_myMidListPointer == 0)
            {
                return ReturnCode.APCI_ERR_NO_MORE_DATA;
            }

            _myMidListPointer--;
            pMidStruct = MyMidList[_myMidListPointer];

            return ReturnCode.APCI_ERR_OK;
        }

        /// <summary>
        /// Queries one MID directly. The 0xF3 reply is required; the 0xEA reply is optional, so a
        /// timeout on it still returns OK with only the hardware fields filled.
        /// </summary>
        public static ReturnCode GetSingleMid(Port myPort, byte mid, ComProps pInComStruct, out MidInfo pMidStruct)
        {
            byte tempInMessageLength;
            // Here the "In" buffer ends up holding the 0xEA reply and the "Out" buffer the 0xF3
            // reply. The call to GetMidInfo below passes them in that order.
            byte[] tempInMessageMessage = new byte[256];
            byte tempOutMessageLength;
            byte[] tempOutMessageMessage = new byte[256];
            byte newNumberOfRetries;
            J1587ReceiveMessage inMessageJ1587 = null;

            pMidStruct = null;

            if (myPort == null)
            {
                return ReturnCode.APCI_ERR_NOT_INITIALIZED;
            }

            if (!Authorization.ENABLE_GET_SINGLE_MID)
            {
                return ReturnCode.APCI_ERR_UNAVAILABLE_COMMAND;
            }

            var pInCompsStrTmp = pInComStruct;
            if (pInCompsStrTmp.numberOfRetries != 0xFF)
            {
                pInCompsStrTmp.numberOfRetries++;
            }

            tempInMessageLength = 0;

            var mailboxFilter = new MailboxFilter(mid, 0xF3, 9999, 9999, 9999);

            var outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, 0x80, 0xF3, mid], 1);

            var result = ReturnCode.APCI_ERR_UNKNOWN;

            newNumberOfRetries = pInCompsStrTmp.numberOfRetries;
            // Retries on UNKNOWN or TIMEOUT until the attempts are used up, then returns the last
            // result.
            while ((result == ReturnCode.APCI_ERR_UNKNOWN || result == ReturnCode.APCI_ERROR_TIMEOUT) && newNumberOfRetries > 0)
            {
                result = myPort.SendReceive(outMessageJ1587, pInCompsStrTmp.sendTimeout, mailboxFilter, pInCompsStrTmp.receiveTimeout, out inMessageJ1587);
                newNumberOfRetries--;
            }

            // A timeout that is still there after all attempts is returned to the caller. This
            // differs from the 0xEA step, where a timeout is tolerated.
            if (result == ReturnCode.APCI_ERR_OK)
            {
                if (inMessageJ1587.Message[1] == 0xF3)
                {
                    Array.Copy(inMessageJ1587.Message, tempOutMessageMessage, inMessageJ1587.Length);
                    tempOutMessageLength = inMessageJ1587.Length;
                }
                else
                {
                    log.Error("M2042 C0001:{0}", inMessageJ1587.Message.ElementAtOrDefault(1));
                    return ReturnCode.APCI_ERR_NOK_OTHER;
                }
            }
            else
            {
                return result;
            }

            mailboxFilter = new MailboxFilter(mid, 0xEA, 9999, 9999, 9999);
            outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, 0x80, 0xEA, mid],1);
            result = ReturnCode.APCI_ERR_UNKNOWN;

            newNumberOfRetries = pInCompsStrTmp.numberOfRetries;
            while ((result == ReturnCode.APCI_ERR_UNKNOWN || result == ReturnCode.APCI_ERROR_TIMEOUT) && newNumberOfRetries > 0)
            {
                result = myPort.SendReceive(outMessageJ1587, pInCompsStrTmp.sendTimeout, mailboxFilter, pInCompsStrTmp.receiveTimeout, out inMessageJ1587);
                newNumberOfRetries--;
            }

            switch (result)
            {
                case ReturnCode.APCI_ERR_OK:
                    if (inMessageJ1587.Message[1] == 0xEA)
                    {
                        Array.Copy(inMessageJ1587.Message, tempInMessageMessage, inMessageJ1587.Length);
                        tempInMessageLength = inMessageJ1587.Length;
                        goto case ReturnCode.APCI_ERROR_TIMEOUT;
                    }

                    log.Error("M2042 C0002:{0}", inMessageJ1587.Message.ElementAtOrDefault(1));
                    return ReturnCode.APCI_ERR_NOK_OTHER;

                // On a timeout, tempInMessageLength is still 0, so GetMidInfo skips the software
                // fields.
                case ReturnCode.APCI_ERROR_TIMEOUT:
                    GetMidInfo(tempInMessageMessage, tempInMessageLength, tempOutMessageMessage, tempOutMessageLength, out var tempMidInfo);
                    pMidStruct = tempMidInfo;

                    return ReturnCode.APCI_ERR_OK;

                default:
                    return result;
            }
        }

        /// <summary>
        /// Compares against the fixed make list without regard to case. Any other value, an empty
        /// string included, gives the unknown architecture.
        /// </summary>
        private static byte GetArchitecture(string pszMake)
        {
            if (string.Compare(pszMake, "TORRONIX", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(pszMake, "MACK4", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(pszMake, "VOOBD", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(pszMake, "VOOBN", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return APCI_ARCHITECTURE_VTC_J1587;
            }

            return APCI_ARCHITECTURE_UNKNOWN;
        }

        /// <summary>
        /// Works in place, so the caller's array itself is changed.
        /// </summary>
        private static void MakePrintable(byte[] latin1Printable)
        {
            for (int i = 0; i < latin1Printable.Length; ++i)
            {
                if (!IsLatin1Print(latin1Printable[i]))
                {
                    latin1Printable[i] = Convert.ToByte('?');
                }
            }
        }

        /// <summary>
        /// Accepts bytes from 32 to 127 and from 160 upward. Control bytes and the 128 to 159 range
        /// count as not printable.
        /// </summary>
        private static bool IsLatin1Print(byte c) => ((c >= 32) && (c <= 127) || (c >= 160));

        /// <summary>
        /// Reads a serial number ended by ':' and then a raw date. If the characters before the ':'
        /// are not all ASCII letters or digits, it returns with an empty serial number and a zero
        /// date.
        /// </summary>
        private static void GetSerialNumberAndDate(byte[] uchMessage, byte uchLength, byte uchPos,
            out string szSerialNumber, out byte puchYear, out byte puchMonth, out byte puchDay)
        {
            szSerialNumber = string.Empty;

            puchYear = 0;
            puchMonth = 0;
            puchDay = 0;

            byte loop;

            // Stops at the first ':' or at the end of the message.
            for (loop = uchPos; loop < uchLength && uchMessage[loop] != ':'; loop++) { }

            for (byte count = uchPos; count < loop; count++)
            {
                if (uchMessage[count] is < 0x30 or > 0x39 && uchMessage[count] is < 0x61 or > 0x7A && uchMessage[count] is < 0x41 or > 0x5A)
                {
                    return;
                }
            }

            // With no ':' in the message, every output keeps its empty or zero default.
            if (loop < uchLength && uchMessage[loop] == ':')
            {
                if (loop != uchPos)
                {
                    // The serial number is capped at 20 characters.
                    szSerialNumber = loop - uchPos <= 20 ? Encoding.Latin1.GetString(uchMessage, uchPos, loop - uchPos) : Encoding.Latin1.GetString(uchMessage, uchPos, 20);
                }

                // The date is read only when exactly three bytes follow the colon, in day, month,
                // year order. Example: "AB12:" followed by 5, 3, 21 gives day 5, month 3 and year
                // 21 as raw bytes.
                if (uchLength - loop == 4)
                {
                    puchYear = uchMessage[loop + 3];
                    puchMonth = uchMessage[loop + 2];
                    puchDay = uchMessage[loop + 1];
                }
            }

            return;
        }

        /// <summary>
        /// Asks one MID for a sub-assembly part number. puchTotal and pszPartNumber are written
        /// only when a matching reply passes the length, type and number checks.
        /// </summary>
        internal static ReturnCode ReadSubPartNumber(Port myPort, byte mid, Pcmd uchSendPcmd, Pcmd uchRespPcmd, byte uchType,
            byte uchNumber, ref ComProps pInComStruct, ref byte puchTotal, StringBuilder pszPartNumber)
        {
            var mailboxFilter = new MailboxFilter[2];
            J1587ReceiveMessage inMessageJ1587 = null;
            if (myPort == null)
            {
                return ReturnCode.APCI_ERR_NOT_INITIALIZED;
            }

            if (!Authorization.ENABLE_READ_SUB_ASSEMBLY_PART_NUMBER)
            {
                return ReturnCode.APCI_ERR_UNAVAILABLE_COMMAND;
            }

            var pInCompsStrTmp = pInComStruct;
            if (pInCompsStrTmp.numberOfRetries != 0xFF)
            {
                pInCompsStrTmp.numberOfRetries++;
            }

            // A second filter also accepts 0xE2 replies, so a refusal ends the exchange right away
            // instead of timing out.
            mailboxFilter[0] = new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, uchRespPcmd.ToByte(), 9999);
            mailboxFilter[1] = new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, ((Pcmd)0xE2).ToByte(), 9999);

            var outMessageJ1587 = new J1587SendMessage([Defines.PCMD_TESTER, Defines.BID_ACTECU, mid, 0x03, uchSendPcmd.ToByte(), uchType, uchNumber], 1);

            var result = ReturnCode.APCI_ERR_UNKNOWN;
            byte newNumberOfRetries = pInCompsStrTmp.numberOfRetries;
            var filters = (from MailboxFilter f in mailboxFilter select f.filter).ToArray();

            while ((result == ReturnCode.APCI_ERR_UNKNOWN || result == ReturnCode.APCI_ERROR_TIMEOUT) && newNumberOfRetries > 0)
            {
                // SendReceive is given both filters (count 2), and the reply code at byte 4 below
                // tells which one matched.
                result = myPort.SendReceive(outMessageJ1587, pInCompsStrTmp.sendTimeout, filters, 2, pInCompsStrTmp.receiveTimeout, out inMessageJ1587);

                newNumberOfRetries--;
            }

            if (result == ReturnCode.APCI_ERR_OK)
            {
                // The reply must echo the requested type at byte 5 and the number at byte 6, and
                // it carries the total at byte 7.
                if (inMessageJ1587.Message[4] == uchRespPcmd.ToByte())
                {
                    if (inMessageJ1587.Length < 8)
                    {
                        return ReturnCode.APCI_ERR_NOK_UNEXPECTED_RESPONSE;
                    }

                    if (inMessageJ1587.Message[5] != uchType)
                    {
                        return ReturnCode.APCI_ERR_NOK_WRONG_TYPE;
                    }

                    if (inMessageJ1587.Message[6] != uchNumber)
                    {
                        return ReturnCode.APCI_ERR_NOK_WRONG_TYPE;
                    }

                    puchTotal = inMessageJ1587.Message[7];

                    // Only a 19-byte reply carries the part number: 8 bytes at index 8 to 15, with
                    // leading '0' characters removed. Example: "00123456" becomes "123456", and
                    // eight zeros give an empty string.
                    if (inMessageJ1587.Length == 0x13)
                    {
                        int startPos = 8;
                        for (; inMessageJ1587.Message[startPos] == '0' && startPos < (8 + 8); startPos++) { }

                        pszPartNumber.Clear();
                        pszPartNumber.Append(Encoding.Latin1.GetString(inMessageJ1587.Message, startPos, (8 + 8) - startPos));
                    }
                    else
                    {
                        pszPartNumber.Clear();
                    }

                    return ReturnCode.APCI_ERR_OK;
                }

                // An 0xE2 reply means the ECU has no such entry.
                if (inMessageJ1587.Message[4] == ((Pcmd)0xE2).ToByte())
                {
                    return ReturnCode.APCI_ERR_NOK_NOT_AVAILABLE;
                }

                log.Error("M2027 C0001:{0}", inMessageJ1587.Message.ElementAtOrDefault(4));
                return ReturnCode.APCI_ERR_NOK_OTHER;
            }

            return result;
        }

        /// <summary>
        /// Parses one '*'-ended field from uchPos and returns the index just past the '*', or
        /// length + 1 when there is none. An invalid character makes it return early with both
        /// outputs empty.
        /// </summary>
        private static byte GetPartNumberAndIssue(byte[] uchMessage, byte uchLength, byte uchPos,
            byte uchArchitecture, out string szPartNumber, out string szIssue)
        {
            szPartNumber = string.Empty;
            szIssue = string.Empty;

            byte loop;
            for (loop = uchPos; loop < uchLength && uchMessage[loop] != '*'; loop++)
            { }

            // VTC fields may contain only ASCII letters and digits; other architectures accept any
            // printable Latin-1 byte.
            for (byte count = uchPos; count < loop; count++)
            {
                if (uchArchitecture == APCI_ARCHITECTURE_VTC_J1587)
                {
                    if (uchMessage[count] is < 0x30 or > 0x39 && uchMessage[count] is < 0x61 or > 0x7A && uchMessage[count] is < 0x41 or > 0x5A)
                    {
                        loop++;
                        return loop;
                    }
                }
                else
                {
                    if (!IsLatin1Print(uchMessage[count]))
                    {
                        loop++;
                        return loop;
                    }
                }
            }

            // An 11-character VTC field is an 8-character part number, with leading '0' removed,
            // followed by a 3-character issue. Example: "00012345ABC" gives "12345" and "ABC". If
            // all eight are '0', both outputs stay empty.
            if (loop - uchPos == 11 && uchArchitecture == APCI_ARCHITECTURE_VTC_J1587)
            {
                for (byte count = 0; count < 8; count++)
                {
                    if (uchMessage[uchPos + count] != 0x30)
                    {
                        szPartNumber = Encoding.Latin1.GetString(uchMessage, uchPos + count, 0x08 - count);
                        szIssue = Encoding.Latin1.GetString(uchMessage, (uchPos + 0x8), 0x03);
                        break;
                    }
                }
            }
            else
            {
                // Any other field becomes the part number, capped at 20 characters, and the issue
                // stays empty.
                szPartNumber = loop - uchPos <= 20 ? Encoding.Latin1.GetString(uchMessage, uchPos, loop - uchPos) : Encoding.Latin1.GetString(uchMessage, uchPos, 0x14);
            }

            loop++;
            return loop;
        }
    }
}
