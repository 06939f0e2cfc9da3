using System.Runtime.CompilerServices;
using ElvaRo.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;

namespace ElvaRo.Infrastructure.Services.Logging;

/// <summary>
/// Writes the application log through the Serilog logger that AddProdComLog registers under
/// "prodCom"; each entry's source context is "File.Member:Line" of the caller. With file and
/// console logging off no such logger exists and entries are dropped.
/// </summary>
internal class LogService : ILogService
{
    private readonly ILogger logger;

    public LogService([FromKeyedServices("prodCom")] ILogger? logger = null)
    {
        this.logger = logger ?? Logger.None;
    }

    public void Trace(string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
        ForCaller(filePath, memberName, lineNumber).Verbose(message);

    public void Debug(string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
        ForCaller(filePath, memberName, lineNumber).Debug(message);

    public void Info(string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
        ForCaller(filePath, memberName, lineNumber).Information(message);

    public void Warn(string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
        ForCaller(filePath, memberName, lineNumber).Warning(message);

    public void Error(string message, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) =>
        ForCaller(filePath, memberName, lineNumber).Error(message);

    /// <summary>
    /// The file name is taken without its folder; both separators are handled, since the path is
    /// the one the caller was compiled on.
    /// </summary>
    private ILogger ForCaller(string filePath, string memberName, int lineNumber)
    {
        var fileName = Path.GetFileNameWithoutExtension(filePath.Replace('\\', '/').Split('/')[^1]);
        return logger.ForContext(Serilog.Core.Constants.SourceContextPropertyName, $"{fileName}.{memberName}:{lineNumber}");
    }
}
