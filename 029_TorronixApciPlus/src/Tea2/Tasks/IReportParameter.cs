/*
 * Receives parameters to report, either alone or with a fingerprint.
 */
using Torronix.ApciPlus.Tea2.Entities;

namespace Torronix.ApciPlus.Tea2.Tasks;

interface IReportParameter
{
    void Add(Tea2Parameter parameter);
    void Add(Tea2Parameter parameter, Fingerprint fingerprint);
}
