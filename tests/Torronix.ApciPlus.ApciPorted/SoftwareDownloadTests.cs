using Torronix.ApciPlus.ApciPorted.Swdl;
using Torronix.ApciPlus.Communication.J1587;
using Xunit;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Tests.ApciPorted;

public class SoftwareDownloadTests
{
    [Fact]
    public void ProgressStepsFollowTheWriteOrderWhateverOrderThePackageGivesItsParts()
    {
        var progress = new WriteBlockProgress();
        progress.Enable(true);
        // Parts are registered out of run order: Dst first, and Csw id 2 before id 1. The connect,
        // erase, check and restart steps are never registered; the progress adds them itself.
        progress.IncrementWorkTotal(StepType.Dst, 10);
        progress.IncrementWorkTotal(StepType.Csw, 20, 2);
        progress.IncrementWorkTotal(StepType.Csw, 30, 1);
        progress.IncrementWorkTotal(StepType.Msw, 40);
        progress.IncrementWorkTotal(StepType.Dsw, 50);

        (StepType, byte)[] runOrder =
        {
            (StepType.Connect, 1), (StepType.Dsw, 1), (StepType.DswCheck, 1),
            (StepType.MswErase, 1), (StepType.Msw, 1), (StepType.MswCheck, 1),
            (StepType.CswErase, 1), (StepType.Csw, 1), (StepType.CswCheck, 1),
            (StepType.CswErase, 2), (StepType.Csw, 2), (StepType.CswCheck, 2),
            (StepType.MswRestart, 1), (StepType.Dst, 1)
        };
        foreach ((StepType stepType, byte id) in runOrder)
        {
            progress.GetProgress(out _, out _, out ProgressStruct step);
            // Steps run Connect, then Dsw, then Msw, then each Csw by rising id, then the restart,
            // with Dst last.
            Assert.Equal(((byte)stepType, id), (step.StepType, step.StepTypeId));
            if (stepType == StepType.Msw)
                progress.IncrementWorkDone(40);
            progress.MoveToNextStep();
        }

        progress.GetStatistics(out _, out _, out StatsMswStruct? msw, out _, out byte cswCount);
        Assert.Equal((40u, 40u, (byte)2), (msw!.NoOfBytesToWrite, msw.NoOfBytesWritten, cswCount));
    }

    [Fact]
    public void SoftwareLineBecomesFlashWritesThatStopAtTheSectorEnd()
    {
        var software = new Software(new WRITEBLOCKSTRUCT { uchMID = 128, uchMSW_MaxMessageLength = 16 });
        uint numberOfData = 0;

        // Intel HEX record type 04 sets the upper address to 0x0001, so the next line's offset
        // 0xFFFE lands at 0x1FFFE.
        Assert.Equal(0, software.PutIntelhexLine(":020000040001F9", ref numberOfData));
        // Four bytes from 0x1FFFE cross 0x20000. A 16-byte message would hold them, yet they split
        // there, two per message, each with the low 16 address bits. If a line changes, its
        // checksum (F9, 15) must be recomputed.
        Assert.Equal(0, software.PutIntelhexLine(":04FFFE00A1B2C3D415", ref numberOfData));

        Assert.True(software.GetNextMessage(out J1587SendMessage first));
        Assert.True(software.GetNextMessage(out J1587SendMessage second));
        Assert.False(software.GetNextMessage(out _));
        Assert.Equal(new byte[] { 172, 254, 128, 5, 0x51, 0xFF, 0xFE, 0xA1, 0xB2 }, first.MessageData.Take(first.Length));
        Assert.Equal(new byte[] { 172, 254, 128, 5, 0x52, 0x00, 0x00, 0xC3, 0xD4 }, second.MessageData.Take(second.Length));
        software.GetLimits(out uint start, out uint end);
        // end is the last written address, inclusive: 0x1FFFE + 4 - 1 = 0x20001.
        Assert.Equal((0x1FFFEu, 0x20001u, 4u), (start, end, numberOfData));
    }
}
