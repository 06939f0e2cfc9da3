/*
 * Receives bus messages through PutMessage, filters them against up to ten MailboxFilter entries
 * and queues matching ones for GetNextMessage. Each queued message lowers a remaining-message
 * count and releases an optional semaphore once. Raw mailboxes queue whole messages, checked only
 * on the first byte. Other mailboxes split each message into one message per PID and send each
 * piece to InsertMessage, InsertMessagePage2 or, for PID 192 pieces, Save192MessagePart. That
 * method reassembles multi-part PID 192 data per source byte, and a finished message goes back
 * through PutMessage for splitting and filtering.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication.J1587
{
    internal class Mailbox : IMailbox
    {
        readonly PrivateLog log = new(typeof(Mailbox));

        private byte? mailboxId;
        const int MAX_NUMBER_OF_FILTERS = 10;
        const int MAILBOX_PAGE_2 = 1;
        const int MAILBOX_PAGE_1 = 0;
        /// <summary>
        /// Copies of the added filters; only the first uchNumberOfFilters entries are valid, and a
        /// field value of 9999 in any filter matches every byte.
        /// </summary>
        MailboxFilter[] Filters = new MailboxFilter[MAX_NUMBER_OF_FILTERS];
        byte uchNumberOfFilters = 0;
        /// <summary>
        /// Messages waiting for GetNextMessage, in arrival order.
        /// </summary>
        readonly ConcurrentQueue<J1587ReceiveMessage> Queue;
        /// <summary>
        /// PID 192 reassembly state, indexed by the source byte at Message[0] so each sender has
        /// its own buffer. A part number of 255 means no reassembly is in progress for that source.
        /// The total length is the data-byte count expected when the last part arrives.
        /// </summary>
        J1587ReceiveMessage[] Saved192Message = new J1587ReceiveMessage[256];
        byte[] Saved192uchPartNumber = new Byte[256];
        byte[] Saved192uchTotalLength = new Byte[256];
        /// <summary>
        /// Number of messages the mailbox may still queue. Every enqueue decrements it, and every
        /// insert path returns early when it is 0, so a count of 0 makes the mailbox drop
        /// everything.
        /// </summary>
        UInt64 ulCount;
        /// <summary>
        /// When set, released once per queued message, so its count follows the number of messages
        /// in Queue.
        /// </summary>
        SemaphoreSlim hSemaphore;
        bool bRawMailBox;
        /// <summary>
        /// Source byte of a finished PID 192 reassembly waiting to be collected, or 9999 when none
        /// is waiting; 9999 cannot clash with a byte index.
        /// </summary>
        Int16 Saved192sMID;

        internal Mailbox(UInt32 size, bool raw, SemaphoreSlim semaphore, byte mailboxId)
        {
            hSemaphore = semaphore;
            this.mailboxId = mailboxId;
            ulCount = size;
            bRawMailBox = raw;
            Queue = new ConcurrentQueue<J1587ReceiveMessage>();
            Saved192sMID = 9999;
            // Starts every source in the idle state (part number 255), so only a part 0 can begin
            // a reassembly.
            for (int i = 0; i < 256; i++)
            {
                Saved192uchPartNumber[i] = 255;
            }
        }

        /// <summary>
        /// Does not block: returns null when the queue is empty, or when TryDequeue finds it empty
        /// after the count check. Taking a message leaves ulCount unchanged, since ulCount counts
        /// further messages to accept.
        /// </summary>
        public J1587ReceiveMessage GetNextMessage()
        {
            LogDebug($"[{mailboxId}]IN: - GetNextMessage ulCount:{ulCount} Queue count:{Queue.Count}");
            J1587ReceiveMessage message = null;

            if (Queue.Count > 0)
            {
                Queue.TryDequeue(out message);
            }

            LogDebug($"[{mailboxId}]OUT: - GetNextMessage ulCount:{ulCount} Queue count:{Queue.Count}");
            return message;
        }

        /// <summary>
        /// Sets the remaining-message count when the mailbox has an id.
        /// </summary>
        public void SetCount(uint count)
        {
            if (mailboxId.HasValue)
            {
                ulCount = count;
            }
        }

        /// <summary>
        /// Stores a copy of the filter, so later changes to the caller's object do not affect
        /// matching. Returns false, storing nothing, once ten filters are held.
        /// </summary>
        public bool AddFilter(MailboxFilter filter)
        {
            if (uchNumberOfFilters >= MAX_NUMBER_OF_FILTERS) // Max allowed
            {
                return false;
            }

            Filters[uchNumberOfFilters] = new MailboxFilter(filter);
            uchNumberOfFilters++;
            return true;
        }

        public void ClearAllFilters()
        {
            ClearFilters();
        }

        /// <summary>
        /// Resets the filters, then drains the semaphore with zero-timeout waits until none
        /// succeeds. After the queue is cleared, no leftover signal announces a message that is
        /// gone.
        /// </summary>
        public void ClearFilters()
        {
            uchNumberOfFilters = 0;
            Filters = new MailboxFilter[MAX_NUMBER_OF_FILTERS];

            if (hSemaphore != null)
            {
                do
                {
                } while (hSemaphore.Wait(0));
            }

            Queue.Clear();
        }

        /// <summary>
        /// Adds one to the remaining count. Returns true, leaving the count unchanged, when it is
        /// already uint.MaxValue; returns false after a successful increment.
        /// </summary>
        public bool IncCount()
        {
            if (ulCount == uint.MaxValue)
            {
                return true; // cannot add more to count
            }
            else
            {
                ulCount++; // count ok
            }

            return false;
        }

        /// <summary>
        /// Adds ulAddCount and returns true if the sum stays within uint.MaxValue; otherwise leaves
        /// the count unchanged and returns false. Example: count 10 plus 5 gives 15 and true.
        /// </summary>
        public bool AddCount(UInt64 ulAddCount)
        {
            if (ulCount > uint.MaxValue - ulAddCount)
            {
                return false;
            }
            else
            {
                ulCount = ulCount + ulAddCount;
            }

            return true; // OK
        }

        /// <summary>
        /// Unlike AddCount, this overload stores any 64-bit value without a bound check.
        /// </summary>
        public void SetCount(UInt64 ulInCount)
        {
            ulCount = ulInCount;
        }

        /// <summary>
        /// Entry point for one received message. It works on a copy, so trimming the checksum
        /// leaves the caller's object and array untouched. Exceptions from malformed data are
        /// caught and logged under a code, and the message is dropped.
        /// </summary>
        public void PutMessage(J1587ReceiveMessage RealInMessage)
        {
            byte i;
            byte uchTemp;
            byte uchPPID = 0;

            LogDebug($"[{mailboxId?.ToString() ?? "No Value"}]OUT: - PutMessage ulCount:{ulCount} Queue count:{Queue.Count}");
            try
            {
                J1587ReceiveMessage TempMessage = new(RealInMessage);

                // A mailbox that accepts no more messages ignores input before any parsing.
                if (ulCount == 0)
                {
                    return;
                }

                // Raw mode queues the message as received, without trimming Length. With filters,
                // the message needs a nonzero CsOk and a filter whose SendMID is 9999 or equals
                // the source byte; the first match returns, so the message is queued once. Without
                // filters every message is queued, even one with CsOk 0.
                if (bRawMailBox)
                {
                    if (uchNumberOfFilters != 0)
                    {
                        if (TempMessage.CsOk == 0)
                        {
                            return;
                        }

                        for (i = 0; i < uchNumberOfFilters; i++)
                        {
                            if ((Filters[i].SendMID == 9999) || (Filters[i].SendMID == TempMessage.Message[0]))
                            {
                                Queue.Enqueue(TempMessage);
                                ulCount--;
                                hSemaphore?.Release(1);
                                return;
                            }
                        }
                    }
                    else
                    {
                        Queue.Enqueue(TempMessage);
                        ulCount--;
                        hSemaphore?.Release(1);
                    }

                    return;
                }

                // Filtered mode needs at least one filter and a nonzero CsOk; with no filters
                // nothing could match.
                if (uchNumberOfFilters == 0 || (TempMessage.CsOk == 0))
                {
                    return;
                }

                TempMessage.Length--;// Get rid of the checksum in the length  PID 192 parsing...... 
                i = 1; // Skip the Source Adress where the PID is stored
                // uchTemp counts bytes after the source byte. Example: [src, 84, a, 190, b, c,
                // checksum] has Length 7, trimmed to 6, so uchTemp is 5. PID 84 takes 2 bytes (i
                // goes 1 to 3, uchTemp 3). PID 190 takes 3 bytes (i goes 3 to 6, uchTemp 0). The
                // result is [src,84,a] and [src,190,b,c].
                uchTemp = (byte)(TempMessage.Length - 1);
                // Split the message for high speed transport protocol on one single usb - can LIN be SAE J1707 support (if there are more than one PID 192 in the same message)...... 
                while (uchTemp >= 2)
                {
                    // Piece length, counting the PID byte. Below 128, one data byte follows (2).
                    // From 128 to 191, two data bytes follow (3). From 192 to 253, the next byte
                    // is a count, giving count plus 2; a count of 254 or 255 is kept as is. A 254
                    // takes all remaining bytes unless the message is on page 2. A 255 anywhere
                    // but index 1 ends parsing.
                    if (TempMessage.Message[i] < 128)
                    {
                        uchPPID = 2;
                    }
                    else if (TempMessage.Message[i] < 192)
                    {
                        uchPPID = 3;
                    }
                    else if (TempMessage.Message[i] < 254)
                    {
                        uchPPID = TempMessage.Message[i + 1];
                        if (uchPPID < 254)
                        {
                            uchPPID = (byte)(uchPPID + 2);
                        }
                    }
                    else if (TempMessage.Message[i] == 254)
                    {
                        if (TempMessage.Message[1] == 255)
                        {
                            return;
                        }
                        uchPPID = uchTemp;
                    }
                    else if ((TempMessage.Message[i] == 255) && (i != 1))
                    {
                        return;
                    }


                    // A 255 at index 1 marks page 2. Parsing steps past it so the next byte is
                    // read as the PID, while Message[1] still tells the next branch to build
                    // page-2 pieces.
                    if (TempMessage.Message[i] == 255)
                    {
                        i++;
                        uchTemp--;
                    }
                    else if (TempMessage.Message[1] == 255)
                    {
                        // Parsing stops when the piece would run past the trimmed length. Page-2
                        // pieces keep the source byte and the 255 marker ahead of the PID data, so
                        // they are two bytes longer than the piece.
                        if (i + uchPPID > TempMessage.Length)
                        {
                            return;
                        }

                        J1587ReceiveMessage TempMessage2 = new(new byte[uchPPID + 2], (byte)(uchPPID + 2), TempMessage.TimeStamp, 1);
                        TempMessage2.Message[0] = TempMessage.Message[0];
                        TempMessage2.Message[1] = TempMessage.Message[1];

                        Array.Copy(TempMessage.Message, i, TempMessage2.Message, 2, uchPPID);

                        // PID 192 pieces are held for reassembly instead of being filtered; other
                        // page-2 pieces go to InsertMessagePage2.
                        if (TempMessage.Message[i] == 192)
                        {
                            Save192MessagePart(TempMessage2);
                        }
                        else
                        {
                            InsertMessagePage2(TempMessage2);
                        }

                        i = (byte)(i + uchPPID);
                        uchTemp = (byte)(uchTemp - uchPPID);
                    }
                    else
                    {
                        // Page-1 pieces become [source, piece bytes], one byte longer than the
                        // piece, and go to InsertMessage unless they carry PID 192.
                        if (i + uchPPID > TempMessage.Length)
                        {
                            return;
                        }

                        J1587ReceiveMessage TempMessage2 = new(new byte[uchPPID + 1], (byte)(uchPPID + 1), TempMessage.TimeStamp, 1);
                        TempMessage2.Message[0] = TempMessage.Message[0];
                        Array.Copy(TempMessage.Message, i, TempMessage2.Message, 1, uchPPID);

                        if (TempMessage.Message[i] == 192)
                        {
                            Save192MessagePart(TempMessage2);
                        }
                        else
                        {
                            InsertMessage(TempMessage2);
                        }

                        i = (byte)(i + uchPPID);
                        uchTemp = (byte)(uchTemp - uchPPID);
                    }
                }

                // At most one finished PID 192 reassembly is collected per call. Length is raised
                // by one because PutMessage trims a trailing checksum byte. The recursive call
                // then splits and filters the assembled message like any received one, provided
                // ulCount is still above 0.
                if (GetComplete192Message(out J1587ReceiveMessage t192Message))
                {
                    t192Message.Length++;
                    PutMessage(t192Message);
                }
            }
            catch (Exception)
            {
                log.Error("M4001 C0001");
            }
            finally
            {
                LogDebug($"[{mailboxId?.ToString() ?? "No Value"}]OUT: - PutMessage ulCount:{ulCount} Queue count:{Queue.Count}");
            }
        }

        /// <summary>
        /// Adds one PID 192 piece, as built by PutMessage, to the source's reassembly buffer.
        /// uchOffSet is 1 for page-2 pieces, which carry 255 at index 1, and shifts each field
        /// index by one. Any inconsistency sets the source's part number to 255, discarding the
        /// partial message.
        /// </summary>
        public void Save192MessagePart(J1587ReceiveMessage TempMessage)
        {
            byte Source, Pid, PartNumber, LastPartNumber;
            byte uchOffSet = 0;

            LogDebug($"[{mailboxId}]IN - Save192MessagePart: ulCount: {ulCount} Queue count:{Queue.Count}");

            try
            {
                Source = TempMessage.Message[0];
                if (TempMessage.Message[1] == 255)
                {
                    uchOffSet = 1;
                }
                else
                {
                    uchOffSet = 0;
                }

                // A piece must reach at least index 5 plus offset, which holds the first data byte
                // or, in part 0, the total length.
                if (TempMessage.Message.Length < 6 + uchOffSet)
                {
                    Saved192uchPartNumber[Source] = 255;
                    return;
                }

                Pid = TempMessage.Message[3 + uchOffSet];
                // This byte holds two nibbles: the low one is this part's number, the high one the
                // last part's number. Example: 0x21 is part 1 of parts 0 to 2.
                PartNumber = (byte)(TempMessage.Message[4 + uchOffSet] & 0x0F);
                LastPartNumber = (byte)((TempMessage.Message[4 + uchOffSet] & 0xF0) >>> 4);

                // Part 0 starts or restarts reassembly for the source, overwriting earlier partial
                // data; the 255-byte buffer is created on first use and then reused.
                if (PartNumber == 0)
                {
                    if (Saved192Message[Source] == null)
                    {
                        Saved192Message[Source] = new J1587ReceiveMessage();
                    }

                    // Two layouts. A page-1 piece whose index 3 is 254 copies from index 6, with
                    // its count minus 3. Every other piece copies from index 5 plus offset, with
                    // its count minus 2; the count is the byte at index 2 plus offset. Ranges that
                    // fail FitsIn abandon the reassembly.
                    bool pid254 = (TempMessage.Message[3] == 254) && (uchOffSet == 0);
                    int partStart = pid254 ? 6 : 5 + uchOffSet;
                    int partCount = pid254 ? TempMessage.Message[2] - 3 : TempMessage.Message[2 + uchOffSet] - 2;
                    if (!FitsIn(TempMessage.Message, partStart, partCount) || !FitsIn(Saved192Message[Source].Message, partStart - 4, partCount))
                    {
                        Saved192uchPartNumber[Source] = 255;
                        return;
                    }

                    // The assembled header is [source, byte 3] on page 1 or [source, 255, Pid] on
                    // page 2, followed by the copied data.
                    Saved192Message[Source].Message[0] = Source;
                    if (uchOffSet == 0)
                    {
                        Saved192Message[Source].Message[1] = TempMessage.Message[3];
                    }
                    else
                    {
                        Saved192Message[Source].Message[1] = 255;
                        Saved192Message[Source].Message[2] = Pid;
                    }

                    if ((TempMessage.Message[3] == 254) && (uchOffSet == 0))
                    {
                        Array.Copy(TempMessage.Message, 6, Saved192Message[Source].Message, 2, TempMessage.Message[2] - 3);
                    }
                    else
                    {
                        Array.Copy(TempMessage.Message, 5 + uchOffSet, Saved192Message[Source].Message, 2 + uchOffSet, TempMessage.Message[2 + uchOffSet] - 2);
                    }

                    // The total is the expected number of data bytes after the header. Example on
                    // page 1: count byte 10 copies 8 bytes to positions 2 to 9, sets Length 10 and
                    // takes the total from index 5 plus 1.
                    if ((TempMessage.Message[3] == 254) && (uchOffSet == 0))
                    {
                        Saved192uchTotalLength[Source] = TempMessage.Message[5];
                        Saved192Message[Source].Length = (byte)(TempMessage.Message[2] - 1);
                    }
                    else
                    {
                        Saved192uchTotalLength[Source] = (byte)(TempMessage.Message[5 + uchOffSet] + 1);
                        Saved192Message[Source].Length = (byte)(TempMessage.Message[2 + uchOffSet] + uchOffSet); ;
                    }

                    Saved192uchPartNumber[Source] = PartNumber;
                    Saved192Message[Source].TimeStamp = TempMessage.TimeStamp;
                    Saved192Message[Source].CsOk = 1;
                }
                else
                {
                    // A later part must directly follow the last stored part. An idle source holds
                    // 255, and 255 plus 1 is 256, which no 4-bit part number equals, so a stray
                    // later part cannot start a reassembly and the buffer always exists past this
                    // check.
                    if (PartNumber != (Saved192uchPartNumber[Source] + 1))
                    {
                        Saved192uchPartNumber[Source] = 255;
                        return;
                    }

                    // The piece must be on the same page as part 0 and carry the same identifying
                    // byte: the Pid on page 2, or byte 3 on page 1.
                    if (Saved192Message[Source].Message[1] == 255)
                    {
                        if ((uchOffSet == 0) || (Pid != Saved192Message[Source].Message[2]))
                        {
                            Saved192uchPartNumber[Source] = 255;
                            return;
                        }
                    }
                    else
                    {
                        if ((uchOffSet == 1) || (TempMessage.Message[3] != Saved192Message[Source].Message[1]))
                        {
                            Saved192uchPartNumber[Source] = 255;
                            return;
                        }
                    }

                    // Data is appended at the current Length, which then grows by the copied
                    // count.
                    int nextCount = TempMessage.Message[2 + uchOffSet] - 2;
                    if (!FitsIn(TempMessage.Message, 5 + uchOffSet, nextCount) || !FitsIn(Saved192Message[Source].Message, Saved192Message[Source].Length, nextCount))
                    {
                        Saved192uchPartNumber[Source] = 255;
                        return;
                    }

                    Array.Copy(TempMessage.Message, 5 + uchOffSet, Saved192Message[Source].Message, Saved192Message[Source].Length, TempMessage.Message[2 + uchOffSet] - 2);
                    Saved192Message[Source].Length = (byte)(Saved192Message[Source].Length + (TempMessage.Message[2 + uchOffSet] - 2));

                    Saved192uchPartNumber[Source] = PartNumber;
                    // The last part ends the reassembly either way. The message is published
                    // through Saved192sMID only when the data length equals the stored total;
                    // otherwise it is dropped. Example: a total of 14 on page 1 needs Length 16.
                    if (PartNumber == LastPartNumber)
                    {
                        if (Saved192uchTotalLength[Source] == Saved192Message[Source].Length - (2 + uchOffSet))
                        {
                            Saved192sMID = Source;
                        }
                        Saved192uchPartNumber[Source] = 255;
                    }
                }
            }
            catch
            {
                log.Error("M4002 C0001");
            }
            finally
            {
                LogDebug($"[{mailboxId}]Out - Save192MessagePart: ulCount: {ulCount} Queue count:{Queue.Count}");
            }
        }

        /// <summary>
        /// Returns a copy of the finished buffer, so the source's buffer can be reused by its next
        /// part 0. It then resets the marker, so each completion is delivered once. Only one
        /// finished source is tracked at a time.
        /// </summary>
        public bool GetComplete192Message(out J1587ReceiveMessage TempMessage)
        {
            LogDebug($"[{mailboxId}]I - GetComplete192Message: ulCount: {ulCount} Queue count:{Queue.Count}");

            try
            {
                if (Saved192sMID != 9999)
                {
                    TempMessage = new J1587ReceiveMessage(Saved192Message[Saved192sMID]);
                    Saved192sMID = 9999;
                    return true;
                }

                TempMessage = null;
                return false;
            }
            catch
            {
                log.Error("M4003 C0001");
                TempMessage = null;
                return false;
            }
            finally
            {
                LogDebug($"[{mailboxId}]Out - GetComplete192Message: ulCount: {ulCount} Queue count:{Queue.Count}");
            }
        }

        /// <summary>
        /// Filters one page-1 single-PID message [source, PID, data...] and queues it or pieces of
        /// it. PID 254 messages also match the byte at index 2 against RecMID and the command byte
        /// at index 4 against PCMD. Other messages match on source and PID only. In each case the
        /// first matching filter wins.
        /// </summary>
        public void InsertMessage(J1587ReceiveMessage Message)
        {
            byte i;
            byte uchLength;
            byte uchTemp;

            LogDebug($"[{mailboxId}]In - InsertMessage: ulCount: {ulCount} Queue count:{Queue.Count}");

            try
            {
                if (Message.Message[1] == 254)// Proprietary message
                {
                    // When the byte at index 3 differs from Length minus 4, the message is not
                    // split by command, and only filters whose PCMD is 9999 can take it whole.
                    if (Message.Message[3] != Message.Length - 4)
                    {
                        if (ulCount == 0)
                        {
                            return;
                        }

                        for (int mfn = 0; mfn < uchNumberOfFilters; mfn++)
                        {
                            if (Filters[mfn].PCMD != 9999)
                            {
                                continue;
                            }
                            if (Filters[mfn].SendMID != 9999 && Filters[mfn].SendMID != Message.Message[0])
                            {
                                continue;
                            }

                            if ((Filters[mfn].PID != 9999) && (Filters[mfn].PID != Message.Message[1]))
                            {
                                continue;
                            }

                            if ((Filters[mfn].RecMID != 9999) && (Filters[mfn].RecMID != Message.Message[2]))
                            {
                                continue;
                            }

                            Queue.Enqueue(Message);
                            ulCount--;
                            hSemaphore?.Release(1);
                            return;
                        }

                        LogDebug($"[{mailboxId}]OUT - InsertMessage Discard message inccorect length - 829 : ulCount: {ulCount} Queue count:{Queue.Count}");
                        return;
                    }

                    // Messages shorter than five bytes have no command byte at index 4.
                    if (Message.Length < 5)
                    {
                        LogDebug($"[{mailboxId}]OUT - InsertMessage Discard the message is to short : ulCount: {ulCount} Queue count:{Queue.Count}");
                        return;
                    }

                    // For these eight command bytes, the data from index 5 is a list of parameters
                    // laid out like PIDs, and each is matched and queued on its own. Parameter
                    // 192, 254 or 255, or a parameter that runs past Length, ends processing of
                    // the whole message.
                    if (Message.Message[4] is 0xD4 or 0xD3 or 0xD2 or 0xDE or 0xF5 or 0xF6 or 0xF7 or 0xF8)
                    {
                        i = 5;
                        uchTemp = (byte)(Message.Length - 5);
                        while (uchTemp >= 2)
                        {
                            if (Message.Message[i] < 128)
                            {
                                uchLength = 2;
                            }
                            else if (Message.Message[i] < 192)
                            {
                                uchLength = 3;
                            }
                            else if (Message.Message[i] == 192)
                            {
                                LogDebug($"[{mailboxId}]OUT - InsertMessage  - Discard the message if this is PPID 192 : ulCount: {ulCount} Queue count:{Queue.Count}");
                                return; // Use get message function for proprietary messages
                            }
                            else if (Message.Message[i] < 254)
                            {
                                uchLength = (byte)(Message.Message[i + 1] + 2);
                            }
                            else
                            {
                                LogDebug($"[{mailboxId}]OUT - InsertMessage throw away PPID 254 and 255 : ulCount: {ulCount} Queue count:{Queue.Count}");
                                return; // 254 and 255 can never be filtered
                            }

                            if (uchLength < 2 || i + uchLength > Message.Length)
                            {
                                LogDebug($"[{mailboxId}]OUT - InsertMessage  - Discard the message if the length is incorrect -  882 : ulCount: {ulCount} Queue count:{Queue.Count}");
                                return; // incorrect message length
                            }

                            // Checked for each parameter, so once the count reaches 0 the
                            // remaining parameters are not queued.
                            if (ulCount == 0)
                            {
                                LogDebug($"[{mailboxId}]OUT - InsertMessage  - Return if the mailbox does not want any data : ulCount: {ulCount} Queue count:{Queue.Count}");
                                return;
                            }

                            for (int mfn = 0; mfn < uchNumberOfFilters; mfn++)
                            {
                                if ((Filters[mfn].SendMID != 9999) && (Filters[mfn].SendMID != Message.Message[0]))
                                {
                                    continue;
                                }

                                if ((Filters[mfn].PID != 9999) && (Filters[mfn].PID != Message.Message[1]))
                                {
                                    continue;
                                }

                                if ((Filters[mfn].RecMID != 9999) && (Filters[mfn].RecMID != Message.Message[2]))
                                {
                                    continue;
                                }

                                if ((Filters[mfn].PCMD != 9999) && (Filters[mfn].PCMD != Message.Message[4]))
                                {
                                    continue;
                                }

                                // A filter PPID selects both a parameter byte and a command byte.
                                // Each block of 256 values maps to one command, in the order 0xD4,
                                // 0xD3, 0xD2, 0xDE, 0xF5, 0xF6, 0xF7, 0xF8. Example: PPID 0x305
                                // means parameter 5 under command 0xDE. 9999 matches any
                                // parameter; other values above 0x7FF skip the filter.
                                ushort TempPPID;
                                byte uchPCMD;
                                if (Filters[mfn].PPID <= 0xFF)
                                {
                                    TempPPID = Filters[mfn].PPID;
                                    uchPCMD = 0xD4;
                                }
                                else if (Filters[mfn].PPID <= 0x1FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 256);
                                    uchPCMD = 0xD3;
                                }
                                else if (Filters[mfn].PPID <= 0x2FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 512);
                                    uchPCMD = 0xD2;
                                }
                                else if (Filters[mfn].PPID <= 0x3FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 0x300);
                                    uchPCMD = 0xDE;
                                }
                                else if (Filters[mfn].PPID <= 0x4FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 0x400);
                                    uchPCMD = 0xF5;
                                }
                                else if (Filters[mfn].PPID <= 0x5FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 0x500);
                                    uchPCMD = 0xF6;
                                }
                                else if (Filters[mfn].PPID <= 0x6FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 0x600);
                                    uchPCMD = 0xF7;
                                }
                                else if (Filters[mfn].PPID <= 0x7FF)
                                {
                                    TempPPID = (ushort)(Filters[mfn].PPID - 0x700);
                                    uchPCMD = 0xF8;
                                }
                                else if (Filters[mfn].PPID == 9999)
                                {
                                    TempPPID = 9999;
                                    uchPCMD = 0;
                                }
                                else
                                {
                                    continue;
                                }

                                // A matching parameter is queued as its own message: the five
                                // header bytes, with index 3 rewritten to the parameter length
                                // plus 1, then the parameter bytes. Example: a 2-byte parameter
                                // gives a 7-byte message whose index 3 is 3, which is Length minus
                                // 4. The break queues one copy per parameter even when several
                                // filters match.
                                if ((TempPPID == 9999) || ((TempPPID == Message.Message[i]) && (uchPCMD == Message.Message[4])))
                                {
                                    J1587ReceiveMessage TempMessage = new(new byte[uchLength + 5], (byte)(uchLength + 5), Message.TimeStamp, 1);
                                    Array.Copy(Message.Message, TempMessage.Message, 5);
                                    TempMessage.Message[3] = (byte)(uchLength + 1); // Make it look like a single PID Message
                                    Array.Copy(Message.Message, i, TempMessage.Message, 5, uchLength);
                                    Queue.Enqueue(TempMessage);
                                    ulCount--;
                                    hSemaphore?.Release(1);
                                    break;
                                }
                            }

                            // Moves to the next parameter; the loop ends when fewer than two bytes
                            // remain.
                            i = (byte)(i + uchLength);
                            uchTemp = (byte)(uchTemp - uchLength);
                        }

                        LogDebug($"[{mailboxId}]Out - InsertMessage  - No Filter match 1013 : ulCount: {ulCount} Queue count:{Queue.Count}");
                        return;
                    }

                    // proprietary message other than Transport protocol
                    if (ulCount == 0)
                    {
                        return;
                    }

                    // Other PID 254 commands are queued whole on the first filter that matches
                    // source, PID, receiver byte and command byte.
                    for (int mfn = 0; mfn < uchNumberOfFilters; mfn++)
                    {
                        if ((Filters[mfn].SendMID != 9999) && (Filters[mfn].SendMID != Message.Message[0]))
                        {
                            continue;
                        }
                        if ((Filters[mfn].PID != 9999) && (Filters[mfn].PID != Message.Message[1]))
                        {
                            continue;
                        }
                        if ((Filters[mfn].RecMID != 9999) && (Filters[mfn].RecMID != Message.Message[2]))
                        {
                            continue;
                        }
                        if ((Filters[mfn].PCMD != 9999) && (Filters[mfn].PCMD != Message.Message[4]))
                        {
                            continue;
                        }

                        Queue.Enqueue(Message);
                        ulCount--;
                        hSemaphore?.Release(1);
                        return;
                    }

                    LogDebug($"[{mailboxId}]Out - InsertMessage  - No Filter match 1051 : ulCount: {ulCount} Queue count:{Queue.Count}");
                    return;
                }

                // Not proprietary message
                if (ulCount == 0)
                {
                    return;
                }

                // Ordinary PIDs compare only source and PID; the filter's RecMID, PCMD and PPID
                // fields are ignored here.
                for (int mfn = 0; mfn < uchNumberOfFilters; mfn++)
                {
                    if ((Filters[mfn].SendMID != 9999) && (Filters[mfn].SendMID != Message.Message[0]))
                    {
                        continue;
                    }

                    if ((Filters[mfn].PID != 9999) && (Filters[mfn].PID != Message.Message[1]))
                    {
                        continue;
                    }

                    Queue.Enqueue(Message);
                    ulCount--;
                    hSemaphore?.Release(1);
                    return;
                }

                LogDebug($"[{mailboxId}]Out - InsertMessage  - No Filter match 1082 : ulCount: {ulCount} Queue count:{Queue.Count}");
                return;
            }
            catch
            {
                log.Error("M4004 C0001");
                LogDebug($"[{mailboxId}]Out - InsertMessage  - Some strange error  : ulCount: {ulCount} Queue count:{Queue.Count}");
                return;
            }
            finally
            {
                LogDebug($"[{mailboxId}]Out - InsertMessage: ulCount: {ulCount} Queue count:{Queue.Count}");
            }
        }

        /// <summary>
        /// Filters a page-2 piece [source, 255, PID, data...]. Only filters whose PID is above 0xFF
        /// take part: a page-2 PID is stored as 256 plus the byte at index 2, so filter PID 300
        /// matches byte 44, while 9999 matches any. The message is queued whole, once, on the first
        /// match; exceptions are logged and the message dropped.
        /// </summary>
        public void InsertMessagePage2(J1587ReceiveMessage Message)
        {
            try
            {
                if (ulCount == 0)
                {
                    return;
                }

                for (int mfn = 0; mfn < uchNumberOfFilters; mfn++)
                {
                    if ((Filters[mfn].SendMID != 9999) && (Filters[mfn].SendMID != Message.Message[0]))
                    {
                        continue;
                    }

                    if (Filters[mfn].PID <= 0xFF)
                    {
                        continue;
                    }

                    if ((Filters[mfn].PID != 9999) && ((Filters[mfn].PID - 256) != Message.Message[2]))
                    {
                        continue;
                    }

                    Queue.Enqueue(Message);
                    ulCount--;
                    hSemaphore?.Release(1);
                    return;
                }
            }
            catch
            {
                log.Error("M4011 C0001");
            }
        }

        private static void LogDebug(string text)
        {
        }

        /// <summary>
        /// True when count bytes starting at offset lie inside the array. Negative values fail the
        /// check; these arise when a count byte is smaller than the header bytes it is reduced by.
        /// </summary>
        private static bool FitsIn(byte[] array, int offset, int count)
        {
            return count >= 0 && offset >= 0 && offset + count <= array.Length;
        }
    }
}
