/*
 * Flag set choosing which text fields a search covers; All sets eight bits.
 */
using System;

namespace Torronix.ApciPlus.Tea2.DataSource;

[Flags]
public enum SearchProperties
{
    None = 0,
    Codes = 0,
    Captions = 1,
    Definitions = 2,
    MswProperties = 4,
    Descriptions = 8,
    All = 255
}
