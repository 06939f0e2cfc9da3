/*
 * Disposable task whose GetResult is narrowed to return ParameterResults.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

interface IParameterRequestTask
    : ITask, IDisposable
{
    new ParameterResults GetResult();
}
