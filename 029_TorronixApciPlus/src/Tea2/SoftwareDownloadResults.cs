/*
 * Turns the statistics of a finished download into a text report that callers read line by line.
 * CreateStatisticsReport builds a TabbedOutput with twelve column headings. It then adds a title
 * stamped with the local time and a heading row, followed by labelled blocks for the total,
 * downloader, main software and dataset figures, plus one block per complementary software entry
 * when any exist. Cells that don't apply to a section are empty strings, so every tabbed row keeps
 * the twelve columns of the headings.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Class holding download statistics.
    /// </summary>
    public class SoftwareDownloadResults : ISoftwareDownloadResults
    {
        /// <summary>
        /// Assigned only within the assembly; it must be set before CreateStatisticsReport runs,
        /// since every data row dereferences it.
        /// </summary>
        public SoftwareDownloadStatistics SoftwareDownloadStatistics { get; internal set; }

        public IEnumerable<string> CreateStatisticsReport()
        {
            // The headings fix the column order and count at twelve, and each AddTabbedRow below
            // passes exactly twelve cells in this order. Adding a column therefore means a heading
            // here and a cell in every row. The first two columns stay empty in data rows, because
            // section names go on their own plain rows.
            TabbedOutput report = new TabbedOutput(
                new [] { 
                    "Statistics for:", 
                    $"",
                    "NoOfMsgsSent", 
                    "NoOfMsgsResent",
                    "NoOfBytesToWrite", 
                    "NoOfBytesWritten", 
                    "Baudrate", 
                    $"Time(ms)",
                    $"WriteTime(ms)",
                    $"FlashChecksumCalcTime(ms)",
                    $"FlashEraseTime(ms)",
                    $"FlashRestartTime(ms)",
                });
            report.AddDelimiterRow('=');
            // DateTime.Now puts the local time of the call in the title, so two reports built from
            // the same statistics differ in this line.
            report.AddPlainRow($"TEA2 Software Download Statistics Report {DateTime.Now} ");
            report.AddDelimiterRow('-');
            report.AddDelimiterRow('-');
            report.AddColumnHeadings();
            report.AddDelimiterRow('-');
            report.AddPlainRow($"Total");
            // The total row fills only messages sent, resends and overall time; byte counts and
            // baud rate exist per section only.
            report.AddTabbedRow(new [] {
                $"", 
                $"", 
                $"{SoftwareDownloadStatistics.TotalStatistics.NoOfMsgsSent}",
                $"{SoftwareDownloadStatistics.TotalStatistics.NoOfResends}",
                $"",
                $"",
                $"",
                $"{SoftwareDownloadStatistics.TotalStatistics.Time}",
                $"",
                $"",
                $"",
                $"",
            });
            report.AddDelimiterRow('-');
            report.AddPlainRow($"Downloader");
            report.AddTabbedRow(new[]
            {
                $"",
                $"",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.NoOfMsgsSent}",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.NoOfResends}",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.NoOfBytesToWrite}",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.NoOfBytesWritten}",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.Baudrate}",
                $"",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.WriteTime}",
                $"{SoftwareDownloadStatistics.DownloaderStatistics.FlashChecksumCalculationTime}",
                $"",
                $"",
            });
            report.AddDelimiterRow('-');
            report.AddPlainRow($"Main software");
            // Main software is the only section that fills the FlashRestartTime column.
            report.AddTabbedRow(new[]{
                $"", 
                $"", 
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.NoOfMsgsSent}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.NoOfResends}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.NoOfBytesToWrite}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.NoOfBytesWritten}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.Baudrate}",
                $"",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.WriteTime}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.FlashChecksumCalculationTime}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.FlashEraseTime}",
                $"{SoftwareDownloadStatistics.MainSoftwareStatistics.FlashRestartTime}",
                });
            report.AddDelimiterRow('-');
            report.AddPlainRow($"Dataset");
            // The dataset reports a single Time value, so it uses the overall Time column rather
            // than WriteTime.
            report.AddTabbedRow(new[]{
                $"",
                $"",
                $"{SoftwareDownloadStatistics.DatasetStatistics.NoOfMsgsSent}",
                $"{SoftwareDownloadStatistics.DatasetStatistics.NoOfResends}",
                $"{SoftwareDownloadStatistics.DatasetStatistics.NoOfBytesToWrite}",
                $"{SoftwareDownloadStatistics.DatasetStatistics.NoOfBytesWritten}",
                $"{SoftwareDownloadStatistics.DatasetStatistics.Baudrate}",
                $"{SoftwareDownloadStatistics.DatasetStatistics.Time}",
                $"",
                $"",
                $"",
                $"",
                });
            // With CswCount at zero, the statistics constructor leaves
            // ComplementarySoftwareStatistics null, so this guard also keeps the loop from
            // enumerating null.
            if (SoftwareDownloadStatistics.CswCount > 0)
            {
                report.AddDelimiterRow('-');
                // Counts the blocks written so far, so a dash delimiter can go between blocks but
                // not after the last one.
                int cswCount = 0;
                foreach (var csw in SoftwareDownloadStatistics.ComplementarySoftwareStatistics)
                {
                    cswCount += 1;
                    report.AddPlainRow($"Complementary software {csw.CswNo}");
                    report.AddTabbedRow(new[]{
                        $"",
                        $"",
                        $"{csw.NoOfMsgsSent}",
                        $"{csw.NoOfResends}",
                        $"{csw.NoOfBytesToWrite}",
                        $"{csw.NoOfBytesWritten}",
                        $"{csw.Baudrate}",
                        $"",
                        $"{csw.WriteTime}",
                        $"{csw.FlashChecksumCalculationTime}",
                        $"{csw.FlashEraseTime}",
                        $"",
                        });
                    // Example: with CswCount 3, delimiters follow the first and second blocks
                    // only, and the closing '=' row follows the third.
                    if (cswCount < SoftwareDownloadStatistics.CswCount)
                    {
                        report.AddDelimiterRow('-');
                    }
                }
            }
            report.AddDelimiterRow('=');
            return report;
        }
    }
}
