/*
 * Times sections of code by storing stopwatch tick values at numbered points. The difference
 * between two points is folded into a measurement slot that keeps a running sum, count, minimum
 * and maximum. Callers Clock points as code runs, then Add with a start and end point. Slots can
 * be named and linked to their point pair so that Find can look them up. Raw results are in ticks,
 * and the methods ending in Time convert them through the stopwatch. Extend grows a monitor in
 * place, and the + operator concatenates two monitors.
 */
using System;

namespace Torronix.ApciPlus.Utilities
{
    public class TimeMonitor
    {
        public TimeMonitor(int noOfPoints, int noOfMeasurements)
            :
            this(noOfPoints, noOfMeasurements, null)
        {
        }

        public TimeMonitor(int noOfPoints, int noOfMeasurements, string caption)
        {
            Caption = caption;

            NoOfPoints = noOfPoints;
            ticks = new long[noOfPoints];

            MeasurementCount = noOfMeasurements;
            measurements = new Measurement[noOfMeasurements];
            // Min starts at long.MaxValue and max at long.MinValue, so the first added interval
            // replaces both. Until then, Min and Max return these starting values.
            Reset(measurements, MeasurementCount);

            stopwatch = new Torronix.ApciPlus.Utilities.Stopwatch();
        }

        public string Caption { get; private set; }

        /// <summary>
        /// Grows both arrays by the given counts and keeps existing ticks and measurements at the
        /// same indices. New points start at zero and new slots start reset.
        /// </summary>
        public void Extend(int noOfPoints, int noOfMeasurements)
        {
            NoOfPoints += noOfPoints;
            MeasurementCount += noOfMeasurements;

            var extendedTicks = new long[NoOfPoints];
            var extendedMeasurements = new Measurement[MeasurementCount];
            Reset(extendedMeasurements, MeasurementCount);

            ticks.CopyTo(extendedTicks, 0);
            measurements.CopyTo(extendedMeasurements, 0);

            ticks = extendedTicks;
            measurements = extendedMeasurements;
        }

        /// <summary>
        /// op2's points and measurements follow op1's, so op2's indices shift by op1's counts;
        /// op2's measurement 0 becomes index op1.MeasurementCount. Start and end indices stored in
        /// op2's slots are copied unchanged, so they still use op2's numbering. The result takes
        /// op1's stopwatch if op1 is on, else op2's, and has no caption.
        /// </summary>
        public static TimeMonitor operator + (TimeMonitor op1, TimeMonitor op2)
        {
            var noOfPoints = op1.NoOfPoints + op2.NoOfPoints;
            var noOfMeasurements = op1.MeasurementCount + op2.MeasurementCount;

            var result = new TimeMonitor(noOfPoints, noOfMeasurements);

            op1.ticks.CopyTo(result.ticks, 0);
            op2.ticks.CopyTo(result.ticks, op1.NoOfPoints);
            op1.measurements.CopyTo(result.measurements, 0);
            op2.measurements.CopyTo(result.measurements, op1.MeasurementCount);

            result.stopwatch = op1._isOn ? op1.stopwatch : op2.stopwatch;
            result._isOn = op1._isOn || op2._isOn;

            return result;
        }

        public int MeasurementCount { get; private set; }

        /// <summary>
        /// Sets the on flag and restarts the stopwatch. Clock and Add do not check the flag.
        /// </summary>
        public void Start()
        {
            _isOn = true;
            stopwatch.Restart();
        }

        public void Stop()
        {
            _isOn = false;
        }

        /// <summary>
        /// Clears points and statistics, but names and start and end links stay.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < NoOfPoints; i++)
                ticks[i] = 0;

            Reset(measurements, MeasurementCount);
        }

        private void Reset(Measurement[] measurements, int noOfMeasurements)
        {
            for (int i = 0; i < noOfMeasurements; i++)
            {
                measurements[i].sum = 0;
                measurements[i].count = 0;
                measurements[i].min = long.MaxValue;
                measurements[i].max = long.MinValue;
            }
        }

        public int NoOfPoints { get; private set; }

        public int NoOfMeasurements { get { return MeasurementCount; } }

        public string Name(int index)
        {
            return measurements[index].name;
        }

        public void SetName(int index, string name)
        {
            measurements[index].name = name;
        }

        public void SetName(int index, string name, int start, int end)
        {
            SetName(index, name);
            measurements[index].start = start;
            measurements[index].end = end;
        }

        /// <summary>
        /// Returns the first slot whose name equals name, together with its linked points. When
        /// nothing matches, the ref arguments are left untouched.
        /// </summary>
        public bool Find(string name, ref int measurementIndex, ref int startIndex, ref int endIndex)
        {
            for (int i = 0; i < MeasurementCount; i++)
            {
                if (measurements[i].name == name)
                {
                    measurementIndex = i;
                    startIndex = measurements[i].start;
                    endIndex = measurements[i].end;

                    return true;
                }
            }

            return false;
        }


        public long Count(int index)
        {
            return measurements[index].count;
        }

        public long Total(int index)
        {
            return measurements[index].sum;
        }

        public long TotalTime(int index)
        {
            return stopwatch.GetTime(Total(index));
        }

        /// <summary>
        /// Integer division, so the mean of 7 and 8 ticks is 7. A slot with no samples gives 0.
        /// </summary>
        public long Mean(int index)
        {
            if (measurements[index].count == 0)
                return 0;
            return measurements[index].sum / measurements[index].count;
        }

        public long MeanTime(int index)
        {
            return stopwatch.GetTime(Mean(index));
        }

        public long Min(int index)
        {
            return measurements[index].min;
        }

        public long MinTime(int index)
        {
            return stopwatch.GetTime(Min(index));
        }

        public long Max(int index)
        {
            return measurements[index].max;
        }

        public long MaxTime(int index)
        {
            return stopwatch.GetTime(Max(index));
        }

        public void Clock(int index)
        {
            // Overwrites any earlier value for this point with the current tick count.
            ticks[index] = stopwatch.Ticks;
        }

        /// <summary>
        /// A point that reads 0 counts as never clocked, so the interval is skipped and 0 is
        /// returned. This includes a point clocked at tick 0 and points cleared by Reset. Otherwise
        /// end minus start is added, so points at 120 and 450 add 330 ticks.
        /// </summary>
        public long Add(int measurementIndex, int startIndex, int endIndex)
        {
            long time = 0;

            if (ticks[startIndex] != 0 && ticks[endIndex] != 0)
            {
                time = ticks[endIndex] - ticks[startIndex];
                measurements[measurementIndex].sum += time;
                measurements[measurementIndex].count++;
                measurements[measurementIndex].min = Math.Min(time, measurements[measurementIndex].min);
                measurements[measurementIndex].max = Math.Max(time, measurements[measurementIndex].max);
            }

            return time;
        }

        public bool IsOn => _isOn;

        /// <summary>
        /// True from construction, before Start is ever called.
        /// </summary>
        private bool _isOn = true;

        private Torronix.ApciPlus.Utilities.Stopwatch stopwatch;

        private long[] ticks;

        struct Measurement
        {
            public long sum;
            public long count;
            public string name;
            public int start;
            public int end;
            public long min;
            public long max;
        }
        private Measurement[] measurements;
    }
}
