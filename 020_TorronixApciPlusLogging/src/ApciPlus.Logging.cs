/*
 * Declares the logging contracts and no implementations. They are a flush-reason enum, an internal
 * leveled sink that takes PrivateLog.ContextMessage values, a private diagnostic log, a public log
 * whose messages are templates with placeholder args, and a description of a connection by
 * adapter, protocol, name and optional channel.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Torronix.ApciPlus.Logging.TeaCoreLogger;


namespace Torronix.ApciPlus.Logging;

internal enum FlushReason
{
    Manual,
    Error,
    Auto,
}
/// <summary>
/// Having no access modifier, this interface is internal. Each level has a write method and an
/// Is…Enabled property, so a caller can test a level before building the context message.
/// </summary>
interface IInternalLog
{
    void Fatal(PrivateLog.ContextMessage contextMessage);
    void Error(PrivateLog.ContextMessage contextMessage);
    void Warn(PrivateLog.ContextMessage contextMessage);
    void Info(PrivateLog.ContextMessage contextMessage);
    void Debug(PrivateLog.ContextMessage contextMessage);
    void Trace(PrivateLog.ContextMessage contextMessage);
    bool IsDebugEnabled { get; }
    bool IsFatalEnabled { get; }
    bool IsErrorEnabled { get; }
    bool IsWarnEnabled { get; }
    bool IsInfoEnabled { get; }
    bool IsTraceEnabled { get; }
}

public interface IPrivateLog
{
    void API(string format, params object[] args);
    /// <summary>
    /// Constructor, Method and TraceMethod return an IDisposable, so a using block can bound the
    /// logged scope.
    /// </summary>
    IDisposable Constructor();
    void Debug(Exception exception);
    void Debug(string format, params object[] args);
    /// <summary>
    /// The Exception overloads of Error, Fatal and Warn return an Exception, so a call can sit
    /// inside a throw expression.
    /// </summary>
    Exception Error(Exception exception);
    void Error(string format, params object[] args);
    Exception Fatal(Exception exception);
    /// <summary>
    /// With CallerMemberName, the compiler passes the calling member's name when methodName is
    /// omitted.
    /// </summary>
    IDisposable Method([CallerMemberName] string methodName = "");
    void Remove(string name);
    void State(string format, params object[] args);
    void ThreadEnter();
    void ThreadLeave();
    void Trace(string format, params object[] args);
    IDisposable TraceMethod([CallerMemberName] string methodName = "");
    void Traffic(string format, params object[] args);
    Exception Warn(Exception exception);
    void Warn(string format, params object[] args);
}

/// <summary>
/// The application (public) log: messages are templates whose args fill the placeholders.
/// </summary>
public interface IPublicLoggerWrapper
{
    void Fatal(string message, params object[] args);
    void Error(string message, params object[] args);
    void Warn(string message, params object[] args);
    void Info(string message, params object[] args);
    void Debug(string message, params object[] args);
    void Trace(string format, params object[] args);
}

public interface ILogConnection
{
    string Adapter { get;  }
    string Protocol { get; }
    string Name { get; }
    int? Channel { get; }
}
