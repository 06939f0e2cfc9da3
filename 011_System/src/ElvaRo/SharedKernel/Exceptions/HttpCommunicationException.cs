/*
 * Signals a failed HTTP call. The method-and-URL constructors build the message from both values
 * and also keep each raw value in Data under Method and Url.
 */
namespace ElvaRo.SharedKernel.Exceptions;

[ErrorCode(10001)]
public class HttpCommunicationException : ExceptionBase
{
    public HttpCommunicationException(
        string method,
        string url)
        : this(CreateMessage(method, url))
    {
        // Data is filled after the chained constructor sets the message, so handlers can read the
        // values without parsing text.
        Data["Method"] = method;
        Data["Url"] = url;
    }

    public HttpCommunicationException(
        string method,
        string url,
        Exception exception)
        : this(CreateMessage(method, url), exception)
    {
        Data["Method"] = method;
        Data["Url"] = url;
    }

    public HttpCommunicationException(string message) : base(message) { }

    public HttpCommunicationException(string message, Exception exception) : base(message, exception) { }

    static private string CreateMessage(string method, string url)
    {
        return $"Failed Communication on '{method} => {url}'.";
    }
}
