/*
 * Callback that reports progress together with an untyped items object.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal delegate void ProgressWithItemsDelegate(Progress progress, object items);
