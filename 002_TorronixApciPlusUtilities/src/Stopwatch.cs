namespace Torronix.ApciPlus.Utilities
{
	/// <summary>
	/// A running stopwatch over the high-resolution timer. Ticks are raw timer ticks
	/// (TicksPerSecond a second); Time is the elapsed time in the unit given at construction.
	/// </summary>
	public class Stopwatch
	{
		public enum TimeUnit
		{
			Hnsecs,
			Nanoseconds,
			MicroSeconds,
			Us = MicroSeconds,
			Microsecond = MicroSeconds,
			Milliseconds,
			msec = Milliseconds,
		}

		private readonly System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		private readonly TimeUnit unit;

		public Stopwatch() : this(TimeUnit.Milliseconds) { }

		public Stopwatch(TimeUnit unit)
		{
			this.unit = unit;
		}

		public static long TicksPerSecond => System.Diagnostics.Stopwatch.Frequency;

		public static long AbsoluteTicks => System.Diagnostics.Stopwatch.GetTimestamp();

		public long Ticks => watch.ElapsedTicks;

		public long Time => GetTime(Ticks);

		public void Restart() => watch.Restart();

		public long GetTime(long ticks) => unit switch
		{
			TimeUnit.Hnsecs => (long)((Int128)ticks * 10_000_000 / TicksPerSecond),
			TimeUnit.Nanoseconds => (long)((Int128)ticks * 1_000_000_000 / TicksPerSecond),
			TimeUnit.MicroSeconds => (long)((Int128)ticks * 1_000_000 / TicksPerSecond),
			_ => TicksToMs(ticks),
		};

		public static long TicksToMs(long ticks) => (long)((Int128)ticks * 1000 / TicksPerSecond);
	}
}
