/*
 * Runs a subclass's Query as a timed task. Execute marks the task busy, clocks a start point and
 * runs the query, then clocks the end point, adds the measurement and sets either Completed or the
 * caught exception. The measurement's indices stay at -1 until a non-null time monitor is set.
 * Setting one reserves new slots on that monitor and names them from MeasurementName plus any
 * MeasurementAdditional.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
   

   #region DataSourceTask
   abstract class DataSourceTask : Architecture.Tasks.Task
   {
      private static readonly PrivateLog log = new PrivateLog(typeof(Architecture.Tasks.Task));
      protected abstract string MeasurementName { get; }
      protected virtual string MeasurementAdditional { get { return ""; } }
      private Architecture.Tasks.Measurement measurement = new Architecture.Tasks.Measurement(-1, -1, -1);
      protected DataSourceTask(int priority) : base(priority) { }
      protected abstract void Query();
      public override Utilities.TimeMonitor TimeMonitor
      {
         set
         {
            base.TimeMonitor = value;
            // Reads back through the getter after assigning. Each non-null assignment reserves
            // another two points and one measurement on the monitor.
            if (TimeMonitor != null)
               InitMonitoring();
         }
      }

      public override void Execute()
      {
         if (ProgressTracker != null)
            ProgressTracker.Start();
         Set(TaskState.Busy);
         Clock(measurement.Start);
         try
         {
            Query();
         }
         catch (Exception exception)
         {
            // Exceptions from Query are not propagated. The end time and measurement are still
            // recorded, so failed queries also appear in the timings.
            log.Trace(string.Format("DataSourceTaskException: {0}\r\n{1}",
               exception.GetType(),
               exception.Message));
            Clock(measurement.End);
            Add(measurement);
            Set(exception);
            return;
         }

         Clock(measurement.End);
         Add(measurement);
         Set(TaskState.Completed);
      }

      private void InitMonitoring()
      {
         string name = MeasurementName;
         string additional = MeasurementAdditional;
         if (additional.Length > 0)
            name += string.Format(" ({0})", additional);

         const int nPointsOffset = 0;
         int nPointsIndex = TimeMonitor.NoOfPoints;
         const int nMeasurementsOffset = 0;
         int nMeasurementsIndex = TimeMonitor.NoOfMeasurements;

         int nPointsUsed = 0;
         // Example: a monitor already holding 4 points and 2 measurements gives Start 4, End 5 and
         // Duration 2, and then Extend(2, 1) is called.
         measurement.Start = nPointsIndex + nPointsOffset + nPointsUsed++;
         measurement.End = nPointsIndex + nPointsOffset + nPointsUsed++;

         int nMeasurementsUsed = 0;
         measurement.Duration = nMeasurementsIndex + nMeasurementsOffset + nMeasurementsUsed++;

         TimeMonitor.Extend(nPointsUsed, nMeasurementsUsed);

         TimeMonitor.SetName(measurement.Duration, name, measurement.Start, measurement.End);
      }
   }
   #endregion
}
