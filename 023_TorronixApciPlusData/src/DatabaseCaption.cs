using System;

namespace Torronix.ApciPlus.Data;

[Serializable()]
internal class DatabaseCaption
{
    private TEACoreContextClass TEACoreContext;

    public List<string> Languages { get; set; }
    public Dictionary<string, Caption> CaptionDict { get; set; }

    /// <summary>
    /// Tries the current language, then the default language, then the given text. Keys look like
    /// "42_en": the id, an underscore and the lower-cased language code.
    /// </summary>
    public string GetCaption(long id, string defaultText)
    {
        if (CaptionDict.ContainsKey((id.ToString() + "_" + TEACoreContext.Language.ToLower())))
            return CaptionDict[id.ToString() + "_" + TEACoreContext.Language.ToLower()].Text;
        else if (CaptionDict.ContainsKey((id.ToString() + "_" + TEACoreContext.DefaultLanguage.ToLower())))
            return CaptionDict[id.ToString() + "_" + TEACoreContext.DefaultLanguage.ToLower()].Text;
        else
            return defaultText;
    }

    public DatabaseCaption(TEACoreContextClass teaCoreContext)
    {
        TEACoreContext = teaCoreContext;
        Languages = new List<string>();
        CaptionDict = new Dictionary<string, Caption>();
    }

    /// <summary>
    /// Entries from the patch overwrite entries with the same key; Languages is left unchanged.
    /// </summary>
    public void Merge(DatabaseCaption patch)
    {
        foreach (KeyValuePair<string, Caption> entry in patch.CaptionDict)
        {
            //This should always replace/add texts in the caption database, this is to support an
            //externally caption database.
            CaptionDict[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// Only captions whose language code is a key in languageCodes are merged; the bool value is
    /// not checked.
    /// </summary>
    public void Merge(DatabaseCaption patch, Dictionary<string, bool> languageCodes)
    {
        foreach (KeyValuePair<string, Caption> entry in patch.CaptionDict)
        {
            //This should always replace/add texts in the caption database, this is to support an
            //externally caption database.
            if (languageCodes.ContainsKey(entry.Value.LanguageCode))
            {
                CaptionDict[entry.Key] = entry.Value;
            }
        }
    }
}
