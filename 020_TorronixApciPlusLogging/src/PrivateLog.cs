/*
 * The front end for internal diagnostic logging. PrivateLog methods check the level on the wrapped
 * IInternalLog, format any arguments, and pass the text to the static ContextLog. ContextLog keeps
 * one Context per managed thread. A Context holds a nesting depth and builds a ContextMessage with
 * the thread id, the depth and the type; exception faults also get a Photo of the call stack.
 * Method, TraceMethod and Constructor return a disposable: the call logs an entry and raises the
 * depth, and Dispose logs the leave and lowers it again. The exception overloads skip repeats of
 * the last exception logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using ThreadLock = System.Threading.Lock;

namespace Torronix.ApciPlus.Logging
{
	/// <summary>
	///     Wrapper class which provides methods to log information and aggregates a specific private ILog. It handles checks
	///     like checking if a logger is enabled and provides convenience method to format message strings.
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	internal class PrivateLog : IPrivateLog
	{
		/// <summary>
		/// One slot shared by all instances and threads, compared by reference. Only the single
		/// latest exception is suppressed, and Clear resets it.
		/// </summary>
		private static Exception mostRecentlyLoggedException;

		public static bool Enabled
		{
			get { return LogBroker.GetInternalApciPlusLog().Enabled; }
			set { LogBroker.GetInternalApciPlusLog().Enabled = value; }
		}

		public PrivateLog(Type type)
		{
			AutoFlushOnError = false;
			this.Log = LogBroker.GetInternalApciPlusLogger(type);
		}

		public PrivateLog(string name)
		{
			AutoFlushOnError = false;
			this.Log = LogBroker.GetInternalApciPlusLogger(name);
		}

		public bool AutoFlushOnError { get; }

		/// <summary>
		/// Logs a critical error if the specified Exception is valid and has not
		/// already been logged.
		/// </summary>
		/// <remarks>
		/// A critical error is logged if the specified Exception is valid and 
		/// is not the error that was previously logged. 
		/// </remarks>
		/// <param name="exception">The Exception to log.</param>
		/// <returns>
		/// The Exception to log. That way it can be used like "throw .error(eX);".
		/// </returns>
		public Exception Fatal(Exception exception)
		{
			// The exception is recorded even when the level is disabled. Passing the same
			// exception to Error or Warn right afterwards is then skipped.
			if (exception == mostRecentlyLoggedException)
			{
				return exception;
			}

			if (this.Log.IsFatalEnabled)
			{
				ContextLog.LogFatal(this.Log, exception);
				// Counted only when the fatal line was actually written.
				ModuleLog.Instance.ErrorLogged();
			}

			mostRecentlyLoggedException = exception;

			return exception;
		}

		/// <summary>
		/// Logs an error if the specified Exception is valid and has not
		/// already been logged.
		/// </summary>
		/// <remarks>
		/// An error is logged if the specified Exception is valid and 
		/// is not the error that was previously logged. 
		/// </remarks>
		/// <param name="exception">The Exception to log.</param>
		/// <returns>
		/// The Exception to log. That way it can be used like "throw .error(eX);".
		/// </returns>
		public Exception Error(Exception exception)
		{
			if (exception == mostRecentlyLoggedException)
			{
				return exception;
			}

			if (this.Log.IsErrorEnabled)
			{
				ContextLog.LogError(this.Log, exception);
				ModuleLog.Instance.ErrorLogged();
			}

			mostRecentlyLoggedException = exception;

			return exception;
		}

		/// <summary>
		/// Text errors are never deduplicated and leave mostRecentlyLoggedException unchanged.
		/// </summary>
		public void Error(string format, params object[] args)
		{
			if (this.Log.IsErrorEnabled)
			{
				ContextLog.LogError(this.Log, new Formatter(format, args).ToString());
				ModuleLog.Instance.ErrorLogged();
			}
		}

		/// <summary>
		/// Logs an Warning if the specified Exception is valid and has not
		/// already been logged.
		/// </summary>
		/// <remarks>
		/// An warning is logged if the specified Exception is valid and 
		/// is not the error that was previously logged. 
		/// </remarks>
		/// <param name="exception">The Exception to log.</param>
		/// <returns>
		/// The Exception to log. That way it can be used like "throw .Warn(eX);".
		/// </returns>
		public Exception Warn(Exception exception)
		{
			if (exception == mostRecentlyLoggedException)
			{
				return exception;
			}

			if (this.Log.IsWarnEnabled)
			{
				// Only the exception's Message is logged: no inner exceptions, no Data and no
				// stack photo.
				ContextLog.LogWarning(this.Log, exception.Message);
			}

			mostRecentlyLoggedException = exception;

			return exception;
		}

		public void Warn(string format, params object[] args)
		{
			if (this.Log.IsWarnEnabled)
			{
				ContextLog.LogWarning(this.Log, new Formatter(format, args).ToString());
			}
		}

		/// <summary>
		/// Traffic, State and API lines share the Information gate and go to log.Info.
		/// </summary>
		public void Traffic(string format, params object[] args)
		{
			if (this.Log.IsInfoEnabled)
			{
				ContextLog.LogTraffic(this.Log, new Formatter(format, args).ToString());
			}
		}

		public void State(string format, params object[] args)
		{
			if (this.Log.IsInfoEnabled)
			{
				ContextLog.LogState(this.Log, new Formatter(format, args).ToString());
			}
		}

		public void API(string format, params object[] args)
		{
			if (this.Log.IsInfoEnabled)
			{
				ContextLog.LogAPI(this.Log, new Formatter(format, args).ToString());
			}
		}

		public void ThreadEnter()
		{
			if (this.Log.IsInfoEnabled)
			{
				ContextLog.LogThreadEnter(this.Log);
			}
		}

		public void ThreadLeave()
		{
			if (this.Log.IsInfoEnabled)
			{
				ContextLog.LogThreadLeave(this.Log);
			}
		}

		/// <summary>
		/// Returns null when Information is disabled; a using statement accepts null, so callers
		/// need no check. Nesting changes only when the entry was logged.
		/// </summary>
		public IDisposable Method([System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
		{
			if (this.Log.IsInfoEnabled)
			{
				return ContextLog.LogMethod(this.Log, methodName);
			}

			return null;
		}

		/// <summary>
		/// Gated on Trace, but Context.Enter writes the entry and leave lines through log.Info, so
		/// they appear at Information level.
		/// </summary>
		public IDisposable TraceMethod([System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
		{
			if (this.Log.IsTraceEnabled)
			{
				return ContextLog.LogMethod(this.Log, methodName);
			}

			return null;
		}

		/// <summary>
		/// Convenience method to wrap CTOR in highest log level
		/// </summary>
		public IDisposable Constructor()
		{
			if (this.Log.IsInfoEnabled)
			{
				return ContextLog.LogMethod(this.Log, "CTOR");
			}

			return null;
		}

		public void Debug(Exception exception)
		{
			// The message becomes a format with no arguments, so Formatter returns it unchanged
			// and braces in it are kept.
			this.Debug(exception.Message);
		}

		public void Debug(string format, params object[] args)
		{
			if (this.Log.IsDebugEnabled)
			{
				ContextLog.LogDetail(this.Log, new Formatter(format, args).ToString());
			}
		}

		public void Trace(string format, params object[] args)
		{
			if (this.Log.IsTraceEnabled)
			{
				// Gated on Trace, but LogDetail goes through log.Debug, so the line is written at
				// Debug level.
				ContextLog.LogDetail(this.Log, new Formatter(format, args).ToString());
			}
		}

		/// <summary>
		/// Gets the aggregated ILog.
		/// </summary>
		/// <value>The aggregated ILog.</value>
		public IInternalLog Log { get; }

		/// Keep track of the parent logger name that is added, we need to remove it on destruction
		public void Remove(string name)
		{
			LogBroker.GetInternalApciPlusLog().RemoveLogger(name);
		}

		public static void Clear()
		{
			mostRecentlyLoggedException = null;
		}

		internal class ContextMessage
		{
			internal MessageType Type { get; }

			internal int ThreadId { get; }

			internal int NestingLevel { get; }

			internal object Message { get; }

			internal Photo Photo { get; }

			public override string ToString()
			{
				// Throws if Message is null.
				return Message.ToString();
			}

			/// <summary>
			/// Leaves Photo null, so the fault formatter prints no stack lines for these messages.
			/// </summary>
			internal ContextMessage(int threadId, int nestingLevel, MessageType type, string message)
			{
				ThreadId = threadId;
				Type = type;
				NestingLevel = nestingLevel;
				Message = message;
			}

			internal ContextMessage(int threadId, int nestingLevel, MessageType type, object message, Photo photo)
			{
				ThreadId = threadId;
				Type = type;
				NestingLevel = nestingLevel;
				Message = message;
				Photo = photo;
			}

			internal enum MessageType
			{
				Fatal,
				Error,
				Warning,
				Traffic,
				State,
				ThreadEnter,
				ThreadLeave,
				Enter,
				Leave,
				Detail,
				API
			}
		}

		private static class Camera
		{
			/// <summary>
			/// Each snap captures the stack at the moment it is taken, so the stack shows the
			/// logging call site.
			/// </summary>
			internal static Photo Snap()
			{
				return new Photo();
			}
		}

		internal class Photo
		{
			internal Photo()
			{
				// Frames whose declaring type is exactly in this namespace are dropped. Types in
				// sub-namespaces are kept.
				CallStack = CallStack.Capture(GetType().Namespace);
			}

			internal CallStack CallStack { get; }

			/// <summary>
			/// Virtual so that StackTracePhoto can supply its own frame text. The base constructor
			/// still captures CallStack in either case.
			/// </summary>
			internal virtual IEnumerable<string> CallStackFrames
			{
				get
				{
					foreach (var item in CallStack)
					{
						yield return item.ToString();
					}
				}
			}
		}

		internal class CallStack : IEnumerable
		{
			private StackFrame[] stackFrames;

			internal static CallStack Capture(string namespaceToExclude)
			{
				var callStack = new CallStack();
				callStack.RemoveFrames(namespaceToExclude);

				return callStack;
			}

			internal CallStack()
			{
				// File info is requested so the enumerator can print file names and line numbers.
				var stackTrace = new StackTrace(fNeedFileInfo: true);
				stackFrames = stackTrace.GetFrames();
			}

			public IEnumerator GetEnumerator()
			{
				return new CallStackEnumerator(stackFrames);
			}

			private void RemoveFrames(string namespaceToExclude)
			{
				if (string.IsNullOrEmpty(namespaceToExclude))
				{
					return;
				}

				var goodFrames = new List<StackFrame>();
				foreach (var stackFrame in this.stackFrames)
				{
					// When no method info is available, the namespace comes out null, so the frame
					// is kept.
					if (GetNamespaceFromDeclaringType(System.Diagnostics.DiagnosticMethodInfo.Create(stackFrame)?.DeclaringTypeName) !=
					    namespaceToExclude)
					{
						goodFrames.Add(stackFrame);
					}
				}

				this.stackFrames = goodFrames.ToArray();
			}

			/// <summary>
			/// Example: "A.B.Outer+Inner" gives "A.B". A name with no dot, or whose only dot is at
			/// index 0, gives null.
			/// </summary>
			internal static string GetNamespaceFromDeclaringType(string declaringTypeName)
			{
				if (string.IsNullOrEmpty(declaringTypeName))
				{
					return null;
				}

				var lastDot = declaringTypeName.LastIndexOf('.');
				if (lastDot <= 0)
				{
					return null;
				}

				return declaringTypeName.Substring(0, lastDot);
			}
		}

		internal class CallStackEnumerator : IEnumerator
		{
			private readonly StackFrame[] stackFrames;

			private int current;

			public CallStackEnumerator(StackFrame[] stackFrames)
			{
				this.stackFrames = stackFrames;
				current = -1;
			}

			/// <summary>
			/// Reading Current before MoveNext indexes -1, which throws. The catch turns that into
			/// an "Error rendering stackframe" text.
			/// </summary>
			public object Current
			{
				get
				{
					try
					{
						var stackFrame = this.stackFrames[current];

						if (stackFrame is null)
							return "at <unknown-frame>";

						var methodInfo = DiagnosticMethodInfo.Create(stackFrame);

						var classname = methodInfo?.DeclaringTypeName ?? "<unknown-type>";
						var method = methodInfo?.Name ?? "<unknown-method>";
						var filename = stackFrame.GetFileName() ?? "<unknown-file-name>";
						var lineNumber = stackFrame.GetFileLineNumber();

						return $"at {classname}.{method}() in {filename}:line {lineNumber}";
						}
					catch (Exception ex)
					{
						return "Error rendering stackframe: " + ex.Message;
					}
				}
			}

			public bool MoveNext()
			{
				current++;

				return current < stackFrames.Length;
			}

			public void Reset()
			{
				current = -1;
			}
		}

		internal class StackTracePhoto : Photo
		{
			private readonly IList<string> _callStackFrames;

			public StackTracePhoto()
			{
				_callStackFrames = GetCallStackFrames();
			}

			private static IList<string> GetCallStackFrames()
			{
				// A prefix match, so frames from sub-namespaces are also dropped, unlike the exact
				// match in CallStack.RemoveFrames.
				var skipIfStartsWith = "at " + typeof(StackTracePhoto).Namespace + ".";
				var frames = new List<string>();
				// Skip(1) drops the first line, which belongs to reading Environment.StackTrace
				// itself.
				frames.AddRange(Environment.StackTrace
					.Split(Environment.NewLine)
					.Skip(1)
					.Select(line => line.Trim())
					.Where(line => !line.StartsWith(skipIfStartsWith)));
				return frames;
			}

			internal override IEnumerable<string> CallStackFrames => _callStackFrames;
		}

		private static class ContextLog
		{
			private static readonly ThreadLock _lockContexts = new();
			/// <summary>
			/// Keyed by managed thread id. Entries are never removed, so a thread id that is reused
			/// picks up the old Context and its nesting level.
			/// </summary>
			private static SortedList<int, Context> contexts = new SortedList<int, Context>();

			internal static void LogFatal(IInternalLog log, Exception exception)
			{
				GetContext().Fatal(log, exception);
			}

			internal static void LogError(IInternalLog log, Exception exception)
			{
				GetContext().Error(log, exception);
			}

			internal static void LogError(IInternalLog log, string error)
			{
				GetContext().Error(log, error);
			}

			internal static void LogWarning(IInternalLog log, string warning)
			{
				GetContext().Warning(log, warning);
			}

			internal static void LogTraffic(IInternalLog log, string traffic)
			{
				GetContext().Traffic(log, traffic);
			}

			internal static void LogState(IInternalLog log, string state)
			{
				GetContext().State(log, state);
			}

			internal static void LogAPI(IInternalLog log, string api)
			{
				GetContext().API(log, api);
			}

			internal static void LogThreadEnter(IInternalLog log)
			{
				GetContext().ThreadEnter(log);
			}

			internal static void LogThreadLeave(IInternalLog log)
			{
				GetContext().ThreadLeave(log);
			}

			internal static IDisposable LogMethod(IInternalLog log, string methodName)
			{
				return GetContext().Enter(log, methodName);
			}

			internal static void LogDetail(IInternalLog log, string detail)
			{
				GetContext().Detail(log, detail);
			}

			private static Context GetContext()
			{
				// The lock guards only the lookup and insert. The returned Context is then used
				// outside the lock by its own thread.
				lock (_lockContexts)
				{
					var threadId = Thread.CurrentThread.ManagedThreadId;

					if (!contexts.TryGetValue(threadId, out var context))
					{
						context = new Context(threadId);
						contexts.Add(threadId, context);
					}

					return context;
				}
			}

			private class Context
			{
				private readonly int threadId;
				/// <summary>
				/// Changed only by Enter and Leave, and it goes negative if leaves outnumber
				/// enters.
				/// </summary>
				private int nestingLevel;

				internal Context(int threadId)
				{
					this.threadId = threadId;
				}

				internal void Fatal(IInternalLog log, Exception exception)
				{
					log.Fatal(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Fatal, exception, Camera.Snap()));
				}

				internal void Error(IInternalLog log, Exception exception)
				{
					log.Error(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Error, exception, Camera.Snap()));
				}

				internal void Error(IInternalLog log, string error)
				{
					log.Error(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Error, error));
				}

				internal void Warning(IInternalLog log, string warning)
				{
					log.Warn(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Warning, warning));
				}

				internal void Traffic(IInternalLog log, string traffic)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Traffic, traffic));
				}

				internal void State(IInternalLog log, string state)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.State, state));
				}

				internal void API(IInternalLog log, string api)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.API, api));
				}

				internal void ThreadEnter(IInternalLog log)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.ThreadEnter, Thread.CurrentThread.Name ?? string.Empty));
				}

				internal void ThreadLeave(IInternalLog log)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.ThreadLeave, Thread.CurrentThread.Name ?? string.Empty));
				}

				/// <summary>
				/// Logs at the current depth and then increments it, so messages inside the method
				/// are indented one step further. Leave decrements first, so the "--" line lines up
				/// with its "++" line.
				/// </summary>
				internal IDisposable Enter(IInternalLog log, string methodName)
				{
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Enter, methodName));
					nestingLevel++;
					return new Method(this, log, methodName);
				}

				internal void Leave(IInternalLog log, string methodName)
				{
					nestingLevel--;
					log.Info(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Leave, methodName));
				}

				/// <summary>
				/// Support for trace messages (dependent on underlying Log providing a level above info)
				/// </summary>
				internal void Detail(IInternalLog log, string detail)
				{
					log.Debug(new ContextMessage(threadId, nestingLevel, ContextMessage.MessageType.Detail, detail));
				}
			}

			private class Method : IDisposable
			{
				private readonly Context context;
				private readonly IInternalLog log;
				private readonly string methodName;

				internal Method(Context context, IInternalLog log, string methodName)
				{
					this.context = context;
					this.log = log;
					this.methodName = methodName;
				}

				/// <summary>
				/// Each call runs Leave, so disposing twice lowers the nesting level twice.
				/// </summary>
				public void Dispose()
				{
					context.Leave(log, methodName);
				}
			}
		}

		internal class Formatter
		{
			private readonly string format;
			private readonly object[] args;

			public Formatter(string format, params object[] args)
			{
				this.format = format;
				this.args = args;
			}

			public override string ToString()
			{
				// With no arguments the format is returned as it is, braces included, and
				// string.Format is never called.
				if (args.Length == 0)
				{
					return format;
				}

				try
				{
					return string.Format(format, args);
				}
				catch
				{
					var sb = new StringBuilder("ERROR: Formatting error. Format=\"" + format + "\", args=[");
					foreach (var arg in args)
					{
						sb.Append($"{(arg == null ? "null" : arg.ToString())}");
					}

					sb.Append(']');

					return sb.ToString();
				}
			}
		}
	}
}
