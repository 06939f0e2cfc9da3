/*
 * Names three payload formats: JSON, XML and form data.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public enum ContentType
{
    Json,
    Xml,
    FormData
}
