using System.Collections.Generic;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Class holding download statistics.
    /// </summary>
    public class SoftwareDownloadStatistics
    {
        /// <summary>
        /// Each C struct is copied into an immutable class. CSW entries are added afterwards
        /// through AddComplementarySoftwareStatistics.
        /// </summary>
        internal SoftwareDownloadStatistics(StatsTotalStruct statsTotalStruct, StatsDswStruct statsDswStruct, StatsMswStruct statsMswStruct, StatsDstStruct statsDstStruct, byte cswCount)
        {
            this.TotalStatistics = GetTotalStatistics(statsTotalStruct);
            this.DownloaderStatistics = GetDownloaderStatistics(statsDswStruct);
            this.MainSoftwareStatistics = GetMainSoftwareStatistics(statsMswStruct);
            this.DatasetStatistics = GetDatasetStatistics(statsDstStruct);
            this.CswCount = cswCount;
            // The list exists only when cswCount is above 0. CSW statistics can be added only in
            // that case; otherwise the Add throws on the null list.
            this.ComplementarySoftwareStatistics = cswCount > 0 ? new List<ComplementarySoftwareStatistics>() : null;
        }
        /// <summary>
        /// Gets the Total statistics for the full deployment
        /// </summary>
        public TotalStatistics TotalStatistics { get; }
        /// <summary>
        /// Gets the statistics for the DSW
        /// </summary>
        public DownloaderStatistics DownloaderStatistics { get; }
        /// <summary>
        /// Gets the statistics for the MSW
        /// </summary>
        public MainSoftwareStatistics MainSoftwareStatistics { get; }
        /// <summary>
        /// Gets the statistics for the DST
        /// </summary>
        public DatasetStatistics DatasetStatistics { get; }
        /// <summary>
        /// Gets the number of complementary software downloaded. Set to 0 if no CSWs are downloaded. If set to 0 the list of CSW statistics below will be null.
        /// </summary>
        public byte CswCount { get; }
        /// <summary>
        /// Gets the list of statistics of the CSWs downloaded. If no CSWs are downloaded this value will be null.
        /// </summary>
        public IList<ComplementarySoftwareStatistics> ComplementarySoftwareStatistics { get; }

        private static TotalStatistics GetTotalStatistics(StatsTotalStruct statsTotalStruct)
        {
            return new TotalStatistics(statsTotalStruct.NoOfMsgsSent, statsTotalStruct.NoOfResends, statsTotalStruct.Time);
        }

        private static DownloaderStatistics GetDownloaderStatistics(StatsDswStruct statsDswStruct)
        {
            return new DownloaderStatistics(
                statsDswStruct.NoOfBytesToWrite, 
                statsDswStruct.NoOfBytesWritten, 
                statsDswStruct.Baudrate, 
                statsDswStruct.NoOfMsgsSent, 
                statsDswStruct.NoOfResends, 
                statsDswStruct.WriteTime, 
                statsDswStruct.FlashChecksumCalculationTime);
        }

        private static MainSoftwareStatistics GetMainSoftwareStatistics(StatsMswStruct statsMswStruct)
        {
            return new MainSoftwareStatistics(
                statsMswStruct.NoOfBytesToWrite, 
                statsMswStruct.NoOfBytesWritten, 
                statsMswStruct.Baudrate, 
                statsMswStruct.NoOfMsgsSent,
                statsMswStruct.NoOfResends, 
                statsMswStruct.FlashEraseTime, 
                statsMswStruct.WriteTime, 
                statsMswStruct.FlashChecksumCalculationTime,
                statsMswStruct.FlashRestartTime);
        }

        private static DatasetStatistics GetDatasetStatistics(StatsDstStruct statsDstStruct)
        {
            return new DatasetStatistics(statsDstStruct.NoOfBytesToWrite, statsDstStruct.NoOfBytesWritten, statsDstStruct.Baudrate, statsDstStruct.NoOfMsgsSent, statsDstStruct.NoOfResends, statsDstStruct.Time);
        }

        /// <summary>
        /// Entries keep the order in which they are added, and the report prints them in that
        /// order. The number added is not checked against CswCount.
        /// </summary>
        internal void AddComplementarySoftwareStatistics(StatsCswStruct statsCswStruct)
        {
            this.ComplementarySoftwareStatistics.Add(new ComplementarySoftwareStatistics(
                statsCswStruct.CswNo, 
                statsCswStruct.NoOfBytesToWrite, 
                statsCswStruct.NoOfBytesWritten,
                statsCswStruct.Baudrate,
                statsCswStruct.NoOfMsgsSent,
                statsCswStruct.NoOfResends, 
                statsCswStruct.FlashEraseTime, 
                statsCswStruct.WriteTime, 
                statsCswStruct.FlashChecksumCalculationTime));
        }       
    }

    /// <summary>
    /// Class holding total statistics for complete deployment.
    /// </summary>
    public class TotalStatistics
    {
        /// <summary>
        /// Time is in milliseconds, covering the full deployment.
        /// </summary>
        internal TotalStatistics(uint noOfMsgsSent, uint noOfResends, uint time)
        {
            this.NoOfMsgsSent = noOfMsgsSent;
            this.NoOfResends = noOfResends;
            this.Time = time;
        }

        /// <summary>
        /// Gets the number of messages sent for the Total deployment. Counts all deployments.
        /// </summary>
        public uint NoOfMsgsSent { get; }

        /// <summary>
        /// Gets the number of messages resent for the Total deployment. Counts all deployments.
        /// </summary>
        public uint NoOfResends { get; }

        /// <summary>
        /// Gets the time in ms used to send the full deployment.
        /// </summary>
        public uint Time { get; }
    }
    /// <summary>
    /// Class holding the download statistics for the DSW.
    /// </summary>
    public class DownloaderStatistics
    {
        /// <summary>
        /// Arguments arrive in the same order as the fields of the DSW struct. A swap of two uint
        /// arguments would compile without error, so keep both sides in step.
        /// </summary>
        internal DownloaderStatistics(uint noOfBytesToWrite, uint noOfBytesWritten, uint baudrate, uint noOfMsgsSent, uint noOfResends, uint writeTime, uint flashChecksumCalculationTime)
        {
            this.NoOfBytesToWrite = noOfBytesToWrite;
            this.NoOfBytesWritten = noOfBytesWritten;
            this.Baudrate = baudrate;
            this.NoOfMsgsSent = noOfMsgsSent;
            this.NoOfResends = noOfResends;
            this.WriteTime = writeTime;
            this.FlashChecksumCalculationTime = flashChecksumCalculationTime;
        }

        /// <summary>
        /// Gets the number of bytes to write to the DSW.
        /// </summary>
        public uint NoOfBytesToWrite { get; }
        /// <summary>
        /// Gets the number of bytes written to the DSW.
        /// </summary>
        public uint NoOfBytesWritten { get; }
        /// <summary>
        /// Gets the baudrate used at the write.
        /// </summary>
        public uint Baudrate { get; }
        /// <summary>
        /// Gets the number of messages sent to download the DSW.
        /// </summary>
        public uint NoOfMsgsSent { get; }
        /// <summary>
        /// Gets the number of messages resent to download the DSW.
        /// </summary>
        public uint NoOfResends { get; }
        /// <summary>
        /// Gets the time used for sending the DSW.
        /// </summary>
        public uint WriteTime { get; }
        /// <summary>
        /// Gets the time used to calculate the Flash checksum for the DSW.
        /// </summary>
        public uint FlashChecksumCalculationTime { get; }
    }

    /// <summary>
    /// Class holding the statistics for the main software.
    /// </summary>
    public class MainSoftwareStatistics
    {
        /// <summary>
        /// The erase time comes before the write time in this signature, unlike the order of the
        /// report columns.
        /// </summary>
        internal MainSoftwareStatistics(uint noOfBytesToWrite, uint noOfBytesWritten, uint baudrate, uint noOfMsgsSent, uint noOfResends, uint flashEraseTime, uint writeTime, uint flashChecksumCalculationTime, uint flashRestartTime)
        {
            this.NoOfBytesToWrite = noOfBytesToWrite;
            this.NoOfBytesWritten = noOfBytesWritten;
            this.Baudrate = baudrate;
            this.NoOfMsgsSent = noOfMsgsSent;
            this.NoOfResends = noOfResends;
            this.FlashEraseTime = flashEraseTime;
            this.WriteTime = writeTime;
            this.FlashChecksumCalculationTime = flashChecksumCalculationTime;
            this.FlashRestartTime = flashRestartTime;
        }

        /// <summary>
        /// Gets the number of bytes to write to the MSW.
        /// </summary>
        public uint NoOfBytesToWrite { get; }
        /// <summary>
        /// Gets the number of bytes written to the MSW.
        /// </summary>
        public uint NoOfBytesWritten { get; }
        /// <summary>
        /// Gets the baudrate used at the write.
        /// </summary>
        public uint Baudrate { get; }
        /// <summary>
        /// Gets the number of messages sent to download the MSW.
        /// </summary>
        public uint NoOfMsgsSent { get; }
        /// <summary>
        /// Gets the number of messages resent to download the MSW.
        /// </summary>
        public uint NoOfResends { get; }
        /// <summary>
        /// Gets the time used to FlashErase the MSW.
        /// </summary>
        public uint FlashEraseTime { get; }
        /// <summary>
        /// Gets the time used for sending the MSW.
        /// </summary>
        public uint WriteTime { get; }
        /// <summary>
        /// Gets the time used to calculate the Flash checksum for the MSW.
        /// </summary>
        public uint FlashChecksumCalculationTime { get; }
        /// <summary>
        /// Gets the time used to restart the ECU after download of the MSW is complete.
        /// </summary>
        public uint FlashRestartTime { get; }
    }

    /// <summary>
    /// Class holding the download statistics for the dataset.
    /// </summary>
    public class DatasetStatistics
    {
        /// <summary>
        /// The dataset has a single Time in place of separate write and flash timings, and the
        /// report shows it in the Time(ms) column.
        /// </summary>
        internal DatasetStatistics(uint noOfBytesToWrite, uint noOfBytesWritten, uint baudrate, uint noOfMsgsSent, uint noOfResends, uint time)
        {
            this.NoOfBytesToWrite = noOfBytesToWrite;
            this.NoOfBytesWritten = noOfBytesWritten;
            this.Baudrate = baudrate;
            this.NoOfMsgsSent = noOfMsgsSent;
            this.NoOfResends = noOfResends;
            this.Time = time;
        }

        /// <summary>
        /// Gets the number of bytes to write to the DST.
        /// </summary>
        public uint NoOfBytesToWrite { get; }
        /// <summary>
        /// Gets the number of bytes written to the DST.
        /// </summary>
        public uint NoOfBytesWritten { get; }
        /// <summary>
        /// Gets the baudrate used at the write.
        /// </summary>
        public uint Baudrate { get; }
        /// <summary>
        /// Gets the number of messages sent to download the DST.
        /// </summary>
        public uint NoOfMsgsSent { get; }
        /// <summary>
        /// Gets the number of messages resent to download the DST.
        /// </summary>
        public uint NoOfResends { get; }
        /// <summary>
        /// Gets the time used for sending the DST.
        /// </summary>
        public uint Time { get; }
    }

    /// <summary>
    /// Class holding the statistics for a CSW.
    /// </summary>
    public class ComplementarySoftwareStatistics
	{
        /// <summary>
        /// CswNo identifies the CSW, and the report row heading shows it. The erase time comes
        /// before the write time in this signature, as it does for the MSW.
        /// </summary>
        internal ComplementarySoftwareStatistics(byte cswNo, uint noOfBytesToWrite, uint noOfBytesWritten, uint baudrate, uint noOfMsgsSent, uint noOfResends, uint flashEraseTime, uint writeTime, uint flashChecksumCalculationTime)
        {
            this.CswNo = cswNo;
            this.NoOfBytesToWrite = noOfBytesToWrite;
            this.NoOfBytesWritten = noOfBytesWritten;
            this.Baudrate = baudrate;
            this.NoOfMsgsSent = noOfMsgsSent;
            this.NoOfResends = noOfResends;
            this.FlashEraseTime = flashEraseTime;
            this.WriteTime = writeTime;
            this.FlashChecksumCalculationTime = flashChecksumCalculationTime;
        }

        /// <summary>
        /// Gets the CSW number of this CSW.
        /// </summary>
        public byte CswNo { get; }
        /// <summary>
        /// Gets the number of bytes to write to the CSW.
        /// </summary>
        public uint NoOfBytesToWrite { get; }
        /// <summary>
        /// Gets the number of bytes written to the CSW.
        /// </summary>
        public uint NoOfBytesWritten { get; }
        /// <summary>
        /// Gets the baudrate used at download.
        /// </summary>
        public uint Baudrate { get; }
        /// <summary>
        /// Gets the number of messages sent to download the CSW.
        /// </summary>
        public uint NoOfMsgsSent { get; }
        /// <summary>
        /// Gets the number of messages resent to download the CSW.
        /// </summary>
        public uint NoOfResends { get; }
        /// <summary>
        /// Gets the time used to FlashErase the CSW.
        /// </summary>
        public uint FlashEraseTime { get; }
        /// <summary>
        /// Gets the time used for sending the CSW.
        /// </summary>
        public uint WriteTime { get; }
        /// <summary>
        /// Gets the time used to calculate the Flash checksum for the CSW.
        /// </summary>
        public uint FlashChecksumCalculationTime { get; }
    }
}
