/*
 * Turns one logging event into a single text line. The line starts with the time elapsed since the
 * reference time, then the thread id, then indentation by nesting depth, then a prefix chosen by
 * message type. Fatal and error messages expand the exception chain into that line and add any
 * captured stack frames on extra lines, each carrying the same start text. GetTimestampUnit
 * reports the unit that matches the shared UnitInNoOf100ns divisor used by Format.
 */
using System;
using System.Collections;
using System.Text;
using static Torronix.ApciPlus.Logging.PrivateLog;
namespace Torronix.ApciPlus.Logging
{
	internal class InternalLayout
	{
		/// <summary>
		/// The divisor is counted in 100 ns units, so 10_000 means timestamps are printed in
		/// milliseconds. It is static and mutable, and both Format and GetTimestampUnit read it.
		/// </summary>
		internal static long UnitInNoOf100ns = (long)10_000;
		private const int Indent = 3;
		private const int MaxFaultDepth = 10;
		private readonly long ticksPerSecond;
		private readonly long referenceTime;


		internal InternalLayout(long referenceTime, long ticksPerSecond)
		{
			this.referenceTime = referenceTime;
			this.ticksPerSecond = ticksPerSecond;
		}

		/// <summary>
		/// Each run of CR and LF characters becomes one space, but only when more text follows it.
		/// Example: "a\r\n\nb\n" gives "a b", because the trailing newline is dropped.
		/// </summary>
		private string NewlinesToSpaces(string txt)
		{
			if (string.IsNullOrEmpty(txt))
			{
				return string.Empty;
			}

			var builder = new StringBuilder();
			var newLine = false;
			foreach (var ch in txt)
			{
				if (ch == '\n' || ch == '\r')
				{
					newLine = true;
				}
				else
				{
					if (newLine)
					{
						builder.Append(' ');
						newLine = false;
					}

					builder.Append(ch);
				}
			}

			return builder.ToString();
		}

		private string FormatFault(string severity, ContextMessage message, string intro, ApciPlusLoggingEvent loggingEvent)
		{
			var exception = message.Message as Exception;
			// When the message is not an Exception, the type-name slot is empty and the raw
			// message follows the colon.
			var builder = new StringBuilder($"{intro}{severity}: [{loggingEvent.LoggerName}] {exception?.GetType().Name}: ");
			if (exception == null)
			{
				builder.Append(message.Message);
			}
			else
			{
				builder.Append(FormatFault(exception));
			}

			if (message.Photo != null)
			{
				var first = true;
				// The first frame line is labelled "STACK:". Later lines get nine spaces so that
				// they line up under it.
				foreach (var line in message.Photo.CallStackFrames)
				{
					var indent = "         ";
					if (first)
					{
						indent = "   STACK:";
						first = false;
					}

					builder.Append(string.Format("\r\n{0}{1} {2}", intro, indent, line));
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Renders the message, then any Data entries, then the inner exception in parentheses, by
		/// recursion. Example: outer "a" whose inner exception is "b" with Data {x=1} gives "a (b
		/// [x=1])". Past depth 10 the recursion returns an empty string, so at most 11 levels
		/// appear.
		/// </summary>
		private string FormatFault(Exception exception, int depth = 0)
		{
			if (exception == null || depth > MaxFaultDepth)
			{
				return string.Empty;
			}

			var innerException = exception.InnerException;
			var data = exception.Data;
			if (innerException == null)
			{
				if (data == null || data.Count == 0)
				{
					return NewlinesToSpaces(exception.Message);
				}
				else
				{
					return NewlinesToSpaces(exception.Message) + " " + FormatData(data);
				}
			}
			else
			{
				if (data == null || data.Count == 0)
				{
					return NewlinesToSpaces(exception.Message) + " (" + FormatFault(innerException, depth + 1) + ")";
				}
				else
				{
					return $"{NewlinesToSpaces(exception.Message)} {FormatData(data)} ({FormatFault(innerException, depth + 1)})";
				}
			}
		}

		/// <summary>
		/// Example: {k=1, m=2} gives "[k=1, m=2]". An empty dictionary gives "".
		/// </summary>
		private string FormatData(IDictionary data)
		{
			var builder = new StringBuilder();
			var items = 0;
			foreach (DictionaryEntry pair in data)
			{
				if (items++ == 0)
				{
					builder.Append('[');
				}
				else
				{
					builder.Append(", ");
				}

				builder.Append(string.Format("{0}={1}", pair.Key, pair.Value));
			}

			if (items > 0)
			{
				builder.Append(']');
			}

			return builder.ToString();
		}

		internal string Format(ApciPlusLoggingEvent loggingEvent)
		{
			// Converts the tick difference to 100 ns units and then divides by the unit. With 1000
			// ticks per second, a 1500-tick difference gives 10_000_000*1500/1000 = 15_000_000,
			// and dividing by 10_000 gives 1500 ms.
			var timestamp = (10_000_000L * (loggingEvent.TimeStamp - referenceTime)) / ticksPerSecond / UnitInNoOf100ns;
			if (loggingEvent.MessageObject != null)
			{
				var indentation = 0;
				// Thread enter and leave lines stay unindented, so they stand out from method
				// nesting.
				if (loggingEvent.MessageObject.Type != ContextMessage.MessageType.ThreadEnter &&
				    loggingEvent.MessageObject.Type != ContextMessage.MessageType.ThreadLeave)
				{
					// Three spaces per nesting level. Level 2 gives 6 spaces, plus the one space
					// StartMessage always adds.
					indentation = Indent * loggingEvent.MessageObject.NestingLevel;
				}

				var startPart = StartMessage(timestamp, loggingEvent.MessageObject, indentation);

				switch (loggingEvent.MessageObject.Type)
				{
					case ContextMessage.MessageType.Fatal:
						return FormatFault("## FATAL", loggingEvent.MessageObject, startPart, loggingEvent);
					case ContextMessage.MessageType.Error:
						return FormatFault("@@ ERROR", loggingEvent.MessageObject, startPart, loggingEvent);
					case ContextMessage.MessageType.Warning:
						return $"{startPart}¤¤ WARNING {loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.Traffic:
						return $"{startPart}{loggingEvent.LoggerName} {loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.State:
						return $"{startPart}STATE {GetClassName(loggingEvent.LoggerName)} {loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.API:
						return $"{startPart} {GetApiName(loggingEvent.LoggerName)} {loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.ThreadEnter:
						return $"{startPart}~> ENTER THREAD \"{loggingEvent.MessageObject.Message}\"";
					case ContextMessage.MessageType.ThreadLeave:
						return $"{startPart}<~ LEAVE THREAD \"{loggingEvent.MessageObject.Message}\"";
					case ContextMessage.MessageType.Enter:
						return $"{startPart}++ {GetClassName(loggingEvent.LoggerName)}.{loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.Leave:
						return $"{startPart}-- {GetClassName(loggingEvent.LoggerName)}.{loggingEvent.MessageObject.Message}";
					case ContextMessage.MessageType.Detail:
						return $"{startPart}DEBUG {GetClassName(loggingEvent.LoggerName)} {loggingEvent.MessageObject.Message}";
					default:
						return $"{startPart} {GetClassName(loggingEvent.LoggerName)} {loggingEvent.MessageObject.Message}";
				}
			}

			// Reached only when MessageObject is null. The interpolation then prints nothing after
			// "[??]".
			return $"{timestamp, 8} [??] {loggingEvent.MessageObject}";
		}

		/// <summary>
		/// Example: 10_000 falls in the millisecond branch, 10_000/10/1000 = 1, so "ms" with
		/// resolution 1. A unit of 1 gives 100 ns, 50 gives 5 µs and 20_000_000 gives 2 s.
		/// </summary>
		internal static long GetTimestampUnit(out string unit)
		{
			var timestampResolution = 100L;
			unit = "ns";

			var localUnitInNoOf100ns = UnitInNoOf100ns;

			// Convert timestamp to appropriate unit

			if (localUnitInNoOf100ns < 10_000)
			{
				if (localUnitInNoOf100ns < 10) // ns - nanosecond
				{
					timestampResolution *= UnitInNoOf100ns; // ns
				}
				else // µs - microsecond
				{
					timestampResolution = UnitInNoOf100ns / 10; // µs
					unit = "µs";
				}
			}
			else if (localUnitInNoOf100ns >= 10_000_000) // s
			{
				timestampResolution = UnitInNoOf100ns / 10 / 1000 / 1000; // s
				unit = "s";
			}
			else // ms - millisecond
			{
				timestampResolution = UnitInNoOf100ns / 10 / 1000; // ms
				unit = "ms";
			}

			return timestampResolution;
		}

		private string StartMessage(long timestamp, ContextMessage message, int indentation)
		{
			// The timestamp is right-aligned to 8 characters and the thread id to 2.
			var timestampAndThread = $"{timestamp, 8} [{message.ThreadId, 2}]";
			return $"{timestampAndThread}" + new string(' ', indentation + 1);
		}

		/// <summary>
		/// Keeps the text after the last dot. A name with no dot comes back whole, because
		/// LastIndexOf returns -1.
		/// </summary>
		private string GetClassName(string loggerName)
		{
			var i = loggerName.LastIndexOf('.');
			return loggerName.Substring(i + 1);
		}

		/// <summary>
		/// Unlike GetClassName, keeps the full logger name.
		/// </summary>
		private string GetApiName(string loggerName)
		{
			return loggerName;
		}
	}
}
