/*
 * Downloads a software package, or a patch, to a node through the APCI service and tracks the
 * download by polling. Execute only starts the write and leaves the task Busy. GetProgress polls
 * the service, keeps the latest progress snapshot, and marks the task Completed once the service
 * reports Done. PopProgressItems hands out that snapshot only when it has changed since the last
 * pop, and GetResult rethrows any stored failure or reads the write statistics, including one
 * entry per complementary package.
 */
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class WriteBlockTask : Task
    {
        private readonly IConnection connection;
        private readonly Fingerprint fingerprint;
        private readonly SoftwarePackage softwarePackage;
        private ComProps comProps;
        private IApciService service;
        private uint baudrate;

        private ProgressStruct progressStruct;
        private ProgressStruct poppedStruct;

        public WriteBlockTask(IConnection connection, Fingerprint fingerprint, ProgrammingBusSpeed programmingBusSpeed, SoftwarePackage softwarePackage, int priority)
            : base(priority)
        {
            this.connection = connection;
            this.fingerprint = fingerprint;
            this.softwarePackage = softwarePackage;

            // DontCare falls back to 9600. An enum value not listed here leaves baudrate at its
            // default of 0.
            switch (programmingBusSpeed)
            {
                case ProgrammingBusSpeed.APCI_BAUDRATE_9600:
                    baudrate = 9600;
                    break;
                case ProgrammingBusSpeed.APCI_BAUDRATE_14400:
                    baudrate = 14400;
                    break;
                case ProgrammingBusSpeed.APCI_BAUDRATE_19200:
                    baudrate = 19200;
                    break;
                case ProgrammingBusSpeed.APCI_BAUDRATE_38400:
                    baudrate = 38400;
                    break;
                case ProgrammingBusSpeed.APCI_BAUDRATE_57600:
                    baudrate = 57600;
                    break;
                case ProgrammingBusSpeed.APCI_BAUDRATE_115200:
                    baudrate = 115200;
                    break;
                case ProgrammingBusSpeed.DontCare:
                    baudrate = 9600;
                    break;
            }

            // When the connection's settings are not SaeJ1587Settings, the chain yields null and
            // the default SaeJ1587 timing is used.
            comProps = (connection.Settings.CommunicationSettings as SaeJ1587Settings)?.TimingSettings.comProps
                    ?? SaeJ1587Timing.Default.comProps;
            service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(this.connection);
        }

        public override void Execute()
        {
            try
            {
                // Patch packages are written without passing the package contents; full packages
                // pass softwarePackage.Package.
                if (softwarePackage.IsPatchPackage)
                {
                    service.WritePatchBlockEx(comProps, fingerprint.GetFingerPrint(), baudrate);
                }
                else
                {
                    service.WriteBlockEx(softwarePackage.Package, comProps, fingerprint.GetFingerPrint(), baudrate);
                }
                // The state is Busy rather than Completed because the download goes on after this
                // call returns. Completion is set later, in GetProgress.
                Set(TaskState.Busy);
            }
            catch (System.Exception e)
            {
                // A failure to start the write is stored on the task, and GetResult rethrows it.
                Set(e);
            }
        }

        internal SoftwareDownloadResults GetResult()
        {
            if (Exception != null)
            {
                throw Exception;
            }
            return new SoftwareDownloadResults { SoftwareDownloadStatistics = GetStatistics() };
        }

        public override Progress GetProgress()
        {
            try
            {
                // Each poll overwrites progressStruct, which PopProgressItems compares against the
                // last snapshot it handed out.
                ApciWrapper.Apci.Progress progress = service.CheckWriteBlockProgressEx(out progressStruct);

                // A Done state after the write has started is taken as the end of the download.
                if (progress.state == ApciWrapper.Apci.State.Done)
                {
                    Set(TaskState.Completed);
                }

                return new Progress((int)progress.perThousandWorkDone * 10, true);
            }
            catch (System.Exception e)
            {
                // A polling failure is stored on the task and 100 is reported; GetResult then
                // rethrows the stored exception.
                Set(e);
            }
            return new Progress(100);
        }

        public override object PopProgressItems()
        {
            // Polls that leave the snapshot unchanged yield null, so each change in the download
            // state is reported once.
            if (!progressStruct.Equals(poppedStruct))
            {
                poppedStruct = progressStruct;

                return new SoftwareDownloadPopProgress(progressStruct);
            }
            return null;
        }

        private SoftwareDownloadStatistics GetStatistics()
        {
            // The complementary package count returned here sets how many times
            // GetNextWriteBlockStatisticsCsw is called, and each call returns the next package's
            // statistics in turn.
            service.GetWriteBlockStatistics(out StatsTotalStruct total, out StatsDswStruct DS, out StatsMswStruct MS, out StatsDstStruct DST, out byte complSWPackageCount);

            SoftwareDownloadStatistics swDowloadStatistics = new SoftwareDownloadStatistics(total, DS, MS, DST, complSWPackageCount);

            if (complSWPackageCount > 0)
            {
                for (int i = 0; i < complSWPackageCount; i++)
                {
                    service.GetNextWriteBlockStatisticsCsw(out StatsCswStruct csw);
                    swDowloadStatistics.AddComplementarySoftwareStatistics(csw);
                }
            }

            return swDowloadStatistics;
        }
    }
}
