/*
 * Sends Info and Warn log entries to a remote HTTP logging endpoint without waiting for the
 * result. The constructor builds the target URL once. Each public call passes the caller's file
 * and member to ExecuteDorderaLogger, which runs on the thread pool: it reads a bearer token from
 * the header repository, builds a JSON body from a copy of the metadata plus any extra fields,
 * turns the metadata header into HTTP headers, and posts through the inherited httpClient.
 * Failures go to logService.Error, and an entry with no token is dropped.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.Logging;
using ElvaRo.Infrastructure.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Infrastructure.Services.Logging;

public class DorderaLoggerWrapper : HttpService, IDorderaLoggerWrapper
{
    private readonly IHeaderRepository headerRepository;
    private readonly ILogService logService;
    private readonly ISerializer serializer;
    private readonly string url;

    public DorderaLoggerWrapper(
        [DisallowNull] BackendOptions backendOptions,
        [DisallowNull] LogOptions options,
        [DisallowNull] IHeaderRepository headerRepository,
        [DisallowNull] ILogService logService,
        [DisallowNull] ISerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(backendOptions);
        ArgumentNullException.ThrowIfNull(options);
        ArgumentNullException.ThrowIfNull(headerRepository);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(serializer);
        this.headerRepository = headerRepository;
        this.logService = logService;
        this.serializer = serializer;
        url = NormalizeUrl(backendOptions.ApiEndpointUrl, options.DorderaLogger.Url);
    }

    /// <summary>
    /// filePath and memberName are filled from the calling location unless passed explicitly, and
    /// they become the entry's Operation.
    /// </summary>
    public void Info(string message,
        LogMetadata logMetadata,
        IReadOnlyDictionary<string, string>? extraFields = null,
        [System.Runtime.CompilerServices.CallerFilePath] string filePath = "",
        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
        ExecuteDorderaLogger(LogLevel.Info, message, logMetadata, filePath, memberName, extraFields);
    }

    public void Warn(string message,
        LogMetadata logMetadata,
        IReadOnlyDictionary<string, string>? extraFields = null,
        [System.Runtime.CompilerServices.CallerFilePath] string filePath = "",
        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
        ExecuteDorderaLogger(LogLevel.Warn, message, logMetadata, filePath, memberName, extraFields);
    }

    private void ExecuteDorderaLogger(
        LogLevel logLevel,
        string message,
        LogMetadata logMetadata,
        string filePath,
        string memberName,
        IReadOnlyDictionary<string, string>? extraFields = null)
    {
        //Not waiting for DORDERA to complete its job.
        _ = Task.Run(async () =>
        {
            // The task is discarded, so every exception must be caught here; nothing else observes
            // it.
            try
            {
                var token = headerRepository.Get()?.Token;
                // Without a token the entry is silently dropped, and nothing is written locally
                // either.
                if (string.IsNullOrEmpty(token))
                {
                    return;
                }

                // For example, filePath ".../Orders.cs" with memberName "Save" gives the operation
                // "Orders.Save".
                string operation = GetOperation(filePath, memberName);
                var content = CreateHttpContent(logLevel, message, operation, logMetadata, extraFields);
                var headers = logMetadata.Header.ToDictionary();
                var httpRequestMessage = CreateHttpRequestMessage(url, HttpMethod.Post, token, headers, content);

                // The response is ignored, and SendAsync does not throw on a non-success status,
                // so a rejected entry produces no error log.
                _ = await httpClient.SendAsync(httpRequestMessage);
            }
            catch (Exception e)
            {
                logService.Error($"Failed to log online.\n{e.CreateReport()}");
            }
        });
    }
    private static string GetOperation(string filePath, string memberName) =>
        Path.GetFileNameWithoutExtension(filePath) + "." + memberName;

    protected static HttpRequestMessage CreateHttpRequestMessage(
     string url,
     HttpMethod httpMethod,
     string token,
     IReadOnlyDictionary<string, string> httpRequestHeaders,
     HttpContent? content = null)
    {
        var httpRequestMessage = new HttpRequestMessage(httpMethod, url)
        {
            Version = new Version(2, 0)
        };

        if (content is not null)
        {
            httpRequestMessage.Content = content;
        }

        // The token read from the header repository for this entry is sent as a Bearer credential.
        httpRequestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

        // Adding HTTP general headers
        var nonEmptyHeaders = httpRequestHeaders.Where(h => !string.IsNullOrWhiteSpace(h.Key) && !string.IsNullOrWhiteSpace(h.Value));
        // Entries with a blank key or value are skipped. Headers.Add throws on a name it rejects,
        // such as a content header, which aborts the send and ends in the catch block.
        foreach (var header in nonEmptyHeaders)
        {
            httpRequestMessage.Headers.Add(header.Key, header.Value);
        }

        return httpRequestMessage;
    }

    private HttpContent CreateHttpContent(
        LogLevel logLevel,
        string message,
        string operation,
        LogMetadata logMetadata,
        IReadOnlyDictionary<string, string>? extraFields = null)
    {
        // A fresh metadata object is built so that level, message and operation come from this
        // call. Header is not copied, so its values travel only as HTTP headers.
        var content = new LogMetadata()
        {
            Level = logLevel.ToFastString(),
            Message = message,
            Operation = operation,
            ApplicationId = logMetadata.ApplicationId,
            SessionId = logMetadata.SessionId,
            Timestamp = logMetadata.Timestamp,
            Traceparent = logMetadata.Traceparent,
            UserId = logMetadata.UserId,
            App = logMetadata.App,
            ChassisSeries = logMetadata.ChassisSeries,
            ChassisNumber = logMetadata.ChassisNumber,
            Vin = logMetadata.Vin,
            DetailsTrace = logMetadata.DetailsTrace,
            Error = logMetadata.Error,
            ProdComVersion = logMetadata.ProdComVersion
        };

        var json = serializer.SerializeToJson(content, true);
        // Extra fields are merged by reading the JSON back as an ExpandoObject. TryAdd keeps an
        // existing key, so an extra field whose name matches a serialized property is ignored.
        if (!extraFields.IsNullOrEmpty())
        {
            var expandoObject = serializer.DeserializeFromJson<System.Dynamic.ExpandoObject>(json);
            foreach (var extraField in extraFields!)
            {
                _ = expandoObject.TryAdd(extraField.Key, extraField.Value);
            }
            json = serializer.SerializeToJson(expandoObject, true);
        }

        // The body is sent as UTF-8 with the content type application/json.
        return new StringContent(json, System.Text.Encoding.UTF8, new System.Net.Http.Headers.MediaTypeHeaderValue("application/json"));
    }

    private static string NormalizeUrl(params string[] urls)
    {
        if (urls.IsNullOrEmpty(string.IsNullOrWhiteSpace))
        {
            return string.Empty;
        }

        return string.Join("/", urls.Where(url => !string.IsNullOrWhiteSpace(url)).Select(url => url.Trim('/'))).ToLowerInvariant();
    }
}
