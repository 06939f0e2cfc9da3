/*
 * Serializable language with an Id defaulting to 0, a Code and its Captions list, which stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class Language
{
    public int Id { get; set; } = 0;

    public string Code { get; set; } = null!;

    public List<Caption> Captions { get; set; } = null!;
}
