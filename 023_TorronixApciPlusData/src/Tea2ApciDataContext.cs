/*
 * Answers database queries from an encrypted, compressed parameter database held in a cache folder
 * on disk, or reached through an online path. DBOpenDb7 picks the folder, decrypts the metadata
 * blob and calls DBSetLanguage. DBSetLanguage turns each caption file into a caption tree on first
 * use, then opens the tree for the chosen language plus an English one for fallback. Caption
 * getters read the current tree and fall back to English, and software-specific data is loaded per
 * part number through GetMsw. First/Next pairs and the filter and request handles keep their state
 * in fields, so each call depends on earlier calls on the same instance. Most readers take the
 * patch read lock from TEACoreContext before touching that state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Shared;
using System.Text;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using System.IO;
using System.Runtime.InteropServices;
using Torronix.ApciPlus.Data.ApciWrapper;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Data.Json;
using System.Security.Cryptography;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Holds one opened database at a time: the crypto object, the metadata container, the MSW
    /// cache and the caption trees are replaced when a different path is opened, and every lookup
    /// below reads from them.
    /// </summary>
    internal class Tea2ApciDataContext
    {
        /// <summary>
        /// Root of the files read after opening: Db7Path plus ".cache" for local databases, Db7Path
        /// itself for online ones. DBSetLanguage builds the Tea2Cap folder path from it, so
        /// DBOpenDb7 has to set it before calling DBSetLanguage.
        /// </summary>
        private string cacheFolderPath = "";
        /// <summary>
        /// Created in DBOpenDb7 from the key TEACoreContext supplies; metadata, MSW files and
        /// caption files are decrypted with it, caption trees are opened with it, and DBSetLanguage
        /// re-encrypts rewritten caption files with it.
        /// </summary>
        private SymmetricCrypto _sc;
        /// <summary>
        /// Set by each DBSetLanguage call that gets past the folder check, to null when the code is
        /// unknown. While it is null the early-return check in DBSetLanguage cannot match, so the
        /// next call does the full work even without force.
        /// </summary>
        private Apci_Language _currentLanguage;
        /// <summary>
        /// Request handle to request; created by the first DBRequest_Create and looked up by every
        /// DBRequest_* method.
        /// </summary>
        private Dictionary<int, Tea2DbRequest> _dbRequests;
        /// <summary>
        /// Last request handle issued; it is incremented before use, so the first handle is 1 and a
        /// deleted handle number is not issued again by this instance.
        /// </summary>
        private int _requestNum;
        /// <summary>
        /// Filter handle to filter criteria; created by the first DBFilter_Create and read by
        /// DBRequest_Execute.
        /// </summary>
        private Dictionary<int, Tea2DbFilter> _dbFilters;
        /// <summary>
        /// Last filter handle issued; like _requestNum it is incremented before use, so handles
        /// start at 1.
        /// </summary>
        private int _filterNum;

        /// <summary>
        /// Replaced with a fresh instance each time DBOpenDb7 opens a path other than the last one;
        /// carries the decrypted metadata, the language id and both caption trees.
        /// </summary>
        public Tea2DatabaseAll Tea2DatabaseAll { get; set; }

        /// <summary>
        /// Supplies the patch lock and its key name, the database path, the open type, the
        /// encryption key and the online patch call. Every locked method reads it first, so it has
        /// to be assigned before any of them runs.
        /// </summary>
        internal TEACoreContextClass TEACoreContext { get; set; }

        /// <summary>
        /// Path of the last database that opened without error; DBOpenDb7 compares against it to
        /// skip reopening, and GetMsw builds offline MSW file paths from it.
        /// </summary>
        private string LatestOpenedPath { get; set; }

        /// <summary>
        /// Software data per software part number; emptied on each open and filled lazily by
        /// GetMsw, either from a cache file or through the online patch call.
        /// </summary>
        public Dictionary<string, Tea2DatabaseMsw> MswDatabases { get; set; }

        /// <summary>
        /// Returns the MSW data for a part number, loading it on the first request and returning
        /// the cached instance on later ones. Null input, a missing cache file, or an online patch
        /// that adds no entry all give null; a null result is not stored, so the next call for the
        /// same part number tries to load it again.
        /// </summary>
        public Tea2DatabaseMsw GetMsw(string partNumber)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                if (partNumber == null)
                {
                    return null;
                }

                // The dictionary is still null if no database was opened yet; creating it here
                // lets the lookup and the Add below run instead of throwing.
                if (this.MswDatabases == null)
                {
                    this.MswDatabases = new Dictionary<string, Tea2DatabaseMsw>();
                }

                Tea2DatabaseMsw value;
                if (this.MswDatabases.TryGetValue(partNumber, out value))
                {
                    return value;
                }

                // Online data comes through TEACoreContext.PatchOnlineDatabase; this method reads
                // MswDatabases again after that call and returns null if the part number still has
                // no entry.
                if (TEACoreContext.DbOpenType == DbOpenType.Online)
                {
                    TEACoreContext.PatchOnlineDatabase(new List<string> { partNumber });

                    if (this.MswDatabases.TryGetValue(partNumber, out Tea2DatabaseMsw loadedValue))
                    {
                        return loadedValue;
                    }

                    return null;
                }
                else
                {
                    // Built from LatestOpenedPath, not cacheFolderPath: a database at x.db7 and
                    // part number 123 give x.db7.cache/Tea2Msw/123.bin.
                    string mswPath = LatestOpenedPath + ".cache/Tea2Msw/" + partNumber + ".bin";
                    if (!File.Exists(mswPath))
                    {
                        return null;
                    }

                    // The file stays encrypted on disk; it is decrypted, decompressed and
                    // deserialized in one pass, and only the resulting object is kept in
                    // MswDatabases.
                    byte[] encryptedMsw = File.ReadAllBytes(mswPath);
                    Tea2DatabaseMsw mscParts = _sc.Decrypt(encryptedMsw).DecompressAndDeserializeJson<Tea2DatabaseMsw>(new Tea2DatabaseMswJsonContext());
                    this.MswDatabases.Add(partNumber, mscParts);
                    return mscParts;
                }
            }
        }

        /// <summary>
        /// Opens the database named by TEACoreContext.Db7Path and prepares shared state in a fixed
        /// order: cache folder, crypto object, metadata, MSW cache, English language, and last the
        /// remembered path. Any exception is logged and reported as FAIL_TO_OPEN_DATABASE. The
        /// parameter has the same name as the property, so every read in this method uses the
        /// argument, while DBSetLanguage, called inside, reads the property.
        /// </summary>
        internal APCIDBReturnCodes DBOpenDb7(TEACoreContextClass TEACoreContext)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                try
                {
                    // Online databases need no local file; for the others a missing file fails
                    // before any field is changed.
                    if (!File.Exists(TEACoreContext.Db7Path) && TEACoreContext.DbOpenType != DbOpenType.Online)
                    {
                        return APCIDBReturnCodes.FAIL_TO_OPEN_DATABASE;
                    }

                    // Opening the same path again returns at once, so metadata, language, caption
                    // trees and MSW cache from the earlier open stay in place.
                    if (TEACoreContext.Db7Path == LatestOpenedPath)
                    {
                        return APCIDBReturnCodes.SUCCESS;
                    }

                    // ExtractDb7 runs only when the .cache folder is absent; an existing folder is
                    // used without checking its contents.
                    if (TEACoreContext.DbOpenType != DbOpenType.Online && !Directory.Exists(TEACoreContext.Db7Path + ".cache"))
                    {
                        TEACoreContext.Db7Path.ExtractDb7();
                    }

                    // Online databases read their files straight under Db7Path, local ones under
                    // the extracted .cache folder.
                    if (TEACoreContext.DbOpenType != DbOpenType.Online)
                    {
                        this.cacheFolderPath = TEACoreContext.Db7Path + ".cache";
                    }
                    else
                    {
                        this.cacheFolderPath = TEACoreContext.Db7Path;
                    }

                    // The crypto object has to exist before the metadata read below and before
                    // DBSetLanguage, which decrypts and encrypts caption files with it.
                    _sc = new SymmetricCrypto(TEACoreContext.GetEncryptionKey());
                    Tea2DatabaseAll = new Tea2DatabaseAll();
                    // When tea2metadata.bin is absent, DatabaseMetadata is not assigned here, and
                    // DBSetLanguage reads its Languages list next.
                    if (File.Exists(this.cacheFolderPath + "/tea2metadata.bin"))
                    {
                        byte[] encrypted = File.ReadAllBytes(this.cacheFolderPath + "/tea2metadata.bin");
                        byte[] jsonBlob = _sc.Decrypt(encrypted);
                        this.Tea2DatabaseAll.DatabaseMetadata = jsonBlob.DecompressAndDeserializeJson<Tea2DatabaseMetadata>(new Tea2DatabaseMetadataJsonContext());
                        // The rebuild runs only when the list form of Partnumbers has entries:
                        // both dictionaries are filled from the lists and the lists are then
                        // emptied, so a later reload of the same object does not repeat it. Two
                        // entries with the same part number or parameter code make Add throw, and
                        // the catch below turns that into FAIL_TO_OPEN_DATABASE.
                        if (Tea2DatabaseAll.DatabaseMetadata.Partnumbers != null && Tea2DatabaseAll.DatabaseMetadata.Partnumbers.Count > 0)
                        {
                            // Migration from old version, convert to in-memory cache
                            Tea2DatabaseAll.DatabaseMetadata.PartnumberDict = new Dictionary<string, Apci_PartNumber>();
                            foreach (var item in Tea2DatabaseAll.DatabaseMetadata.Partnumbers)
                            {
                                Tea2DatabaseAll.DatabaseMetadata.PartnumberDict.Add(item.PartNumber, item);
                            }
                            // ParameterCodeDict is rebuilt inside the same condition, so whether
                            // it is filled depends on Partnumbers having entries, not on
                            // ParameterCodes.
                            Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict = new Dictionary<string, Apci_ParameterCode>();
                            foreach (var item in Tea2DatabaseAll.DatabaseMetadata.ParameterCodes)
                            {
                                Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Add(item.ParameterCode, item);
                            }
                            Tea2DatabaseAll.DatabaseMetadata.Partnumbers = new List<Apci_PartNumber>();
                            Tea2DatabaseAll.DatabaseMetadata.ParameterCodes = new List<Apci_ParameterCode>();
                        }
                    }

                    // Emptied before the language switch so that MSW data loaded for an earlier
                    // database is not served for this one.
                    this.MswDatabases = new Dictionary<string, Tea2DatabaseMsw>();
                    // Opening always starts in English. The return code of this call is not
                    // checked, so the open reports SUCCESS whatever it returns, as long as it does
                    // not throw.
                    this.DBSetLanguage("en-GB");
                    // Set last: any exception above leaves the earlier path in place, so the next
                    // call with the same path runs the full open again instead of returning early.
                    LatestOpenedPath = TEACoreContext.Db7Path;
                    return APCIDBReturnCodes.SUCCESS;
                }
                catch (Exception ex)
                {
                    // The exception text goes to the cloud log; callers only see the return code.
                    TeaCoreLogger.CloudLog.Log(@"DBOpenDb7, error: " + ex);
                    return APCIDBReturnCodes.FAIL_TO_OPEN_DATABASE;
                }
            }
        }

        /// <summary>
        /// Switches captions to the given language code, matched without regard to case, and
        /// returns WANTED_DATA_NOT_AVAILABLE when the code is not in the language list. On the way
        /// it converts each caption file in Tea2Cap that has no .ctree beside it into a caption
        /// tree and then rewrites the source file. force skips the early return taken when the code
        /// equals the current language.
        /// </summary>
        public APCIDBReturnCodes DBSetLanguage(string szLanguageCode, bool force = false)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                // Upper-casing both sides makes en-gb match en-GB, so repeating the current
                // language in another case also returns early.
                if (!force && this._currentLanguage != null && this._currentLanguage.LanguageCode.ToUpper() == szLanguageCode.ToUpper())
                {
                    return APCIDBReturnCodes.SUCCESS;
                }

                // An empty language list is filled with a built-in table in which each id appears
                // twice, once with a dashed code and once without, e.g. en-GB and engGB both map
                // to 0. The entries go into the shared metadata, so the table stays for later
                // calls; DBGetFirstLanguage lists only the dashed codes.
                if (this.Tea2DatabaseAll.DatabaseMetadata.Languages.Count == 0)
                {
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 30, LanguageCode = "araAR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 30, LanguageCode = "ar-SA" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 18, LanguageCode = "chiCN" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 17, LanguageCode = "chiHK" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 20, LanguageCode = "cs-CZ" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 20, LanguageCode = "czeCZ" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 21, LanguageCode = "da-DK" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 21, LanguageCode = "danDK" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 2, LanguageCode = "de-DE" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 3, LanguageCode = "dutNL" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 15, LanguageCode = "el-GR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 0, LanguageCode = "en-GB" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 0, LanguageCode = "engGB" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 12, LanguageCode = "engUS" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 12, LanguageCode = "en-US" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 8, LanguageCode = "es-ES" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 19, LanguageCode = "fa-IR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 7, LanguageCode = "fi-FI" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 7, LanguageCode = "finFI" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 6, LanguageCode = "freFR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 6, LanguageCode = "fr-FR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 2, LanguageCode = "gerDE" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 15, LanguageCode = "greGR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 32, LanguageCode = "hi-IN" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 32, LanguageCode = "hinHI" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 14, LanguageCode = "hu-HU" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 14, LanguageCode = "hunHU" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 33, LanguageCode = "id-ID" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 33, LanguageCode = "indID" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 5, LanguageCode = "itaIT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 5, LanguageCode = "it-IT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 16, LanguageCode = "ja-JP" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 16, LanguageCode = "jpnJP" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 13, LanguageCode = "ko-KR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 13, LanguageCode = "korKR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 22, LanguageCode = "lavLV" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 23, LanguageCode = "litLT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 23, LanguageCode = "lt-LT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 22, LanguageCode = "lv-LV" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 3, LanguageCode = "nl-NL" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 19, LanguageCode = "perIR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 9, LanguageCode = "pl-PL" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 9, LanguageCode = "polPL" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 11, LanguageCode = "porBR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 4, LanguageCode = "porPT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 11, LanguageCode = "pt-BR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 4, LanguageCode = "pt-PT" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 24, LanguageCode = "ro-RO" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 24, LanguageCode = "rumRO" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 10, LanguageCode = "ru-RU" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 10, LanguageCode = "rusRU" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 25, LanguageCode = "sccYU" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 8, LanguageCode = "spaES" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 25, LanguageCode = "sr-CS" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 1, LanguageCode = "sv-SE" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 1, LanguageCode = "sweSE" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 27, LanguageCode = "thaTH" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 27, LanguageCode = "th-TH" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 26, LanguageCode = "tr-TR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 26, LanguageCode = "turTR" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 18, LanguageCode = "zh-CN" });
                    this.Tea2DatabaseAll.DatabaseMetadata.Languages.Add(new Apci_Language { LanguageID = 17, LanguageCode = "zh-HK" });
                }

                // A missing Tea2Cap folder fails the call before the current language or the trees
                // change.
                string capCacheFolder = Path.Combine(cacheFolderPath, "Tea2Cap") + Path.DirectorySeparatorChar;
                if (!Directory.Exists(capCacheFolder))
                {
                    TeaCoreLogger.CloudLog.Log($"Error: The required 'Tea2Cap' directory was not found in the cache at '{capCacheFolder}'. The database might be corrupt, incomplete, or failed to unpack correctly.");
                    return APCIDBReturnCodes.FAIL_TO_OPEN_DATABASE;
                }

                foreach (string file in Directory.EnumerateFiles(capCacheFolder))
                {
                    // A file is converted only when it is not a .ctree itself and has no .ctree
                    // beside it. After conversion the .ctree exists, so a file named en-GB gets
                    // en-GB.ctree once and is skipped on every later call.
                    if (Path.GetExtension(file) != ".ctree" && !File.Exists(file + ".ctree"))
                    {
                        string fileName = Path.GetFileName(file);
                        // Reads the source caption file named by the enumerated entry; it is
                        // decrypted, decompressed and deserialized in one pass.
                        byte[] encrypted = File.ReadAllBytes(cacheFolderPath + "/Tea2Cap/" + fileName);
                        Tea2DatabaseCaption databaseCaption = _sc.Decrypt(encrypted).DecompressAndDeserializeJson<Tea2DatabaseCaption>(new Tea2DatabaseCaptionJsonContext());
                        // The tree file is created next to its source and uses the same crypto
                        // object as every other file in the cache.
                        var captionCTree = new Tea2CaptionCTree(cacheFolderPath + "/Tea2Cap/" + fileName + ".ctree", _sc);
                        // All inserts run in bulk mode; the finally block ends bulk mode and
                        // closes the tree even when a Set throws, and the exception then
                        // propagates out of DBSetLanguage.
                        captionCTree.StartBulk();
                        try
                        {
                            // Each entry is keyed by a short type tag plus one to three numeric or
                            // code parts. The getters below must use the same tag and the same
                            // part order, e.g. units are stored as u, quantity code, unit code,
                            // and DBGetUnitCaption reads them in that order.
                            foreach (var item in databaseCaption.PartNumberCaptions)
                            {
                                captionCTree.Set("pn", item.Id.ToString(), item.Caption);
                            }
                            // Each dictionary is set to an empty instance after its list has been
                            // copied into the tree; nothing here fills them, so the caption text
                            // reaches lookups only through the tree.
                            databaseCaption.PartNumberCaptionsDict = new Dictionary<int, Apci_PartNumberCaption>();
                            foreach (var item in databaseCaption.ParameterCodeDescriptions)
                            {
                                captionCTree.Set("pard", item.ParameterCode.ToString(), item.Text);
                            }
                            databaseCaption.ParameterCodeDescriptionsDict = new Dictionary<string, Apci_ParameterCodeDescription>();
                            foreach (var item in databaseCaption.ParameterCodeCaptions)
                            {
                                captionCTree.Set("parc", item.ParameterCode.ToString(), item.Text);
                            }
                            databaseCaption.ParameterCodeCaptionsDict = new Dictionary<string, Apci_ParameterCodeCaption>();
                            foreach (var item in databaseCaption.GroupCaptions)
                            {
                                captionCTree.Set("grp", item.GroupCode.ToString(), item.GroupCaption);  // Group captions
                            }
                            foreach (var item in databaseCaption.QuantityCaptions)
                            {
                                captionCTree.Set("q", item.QuantityCode.ToString(), item.QuantityCaption); // Quantities
                            }
                            foreach (var item in databaseCaption.UnitCaptions)
                            {
                                // Unit captions need both codes, quantity first, because the same
                                // unit code can appear under several quantities.
                                captionCTree.Set("u", item.QuantityCode.ToString(), item.UnitCode.ToString(), item.UnitCaption); // Units
                            }
                            foreach (var item in databaseCaption.EnumCaptions)
                            {
                                captionCTree.Set("e", item.EnumCode.ToString(), item.EnumCaption); // Enums
                            }
                            foreach (var item in databaseCaption.EnumValueCaptions)
                            {
                                // Enum value captions are keyed by enum code then value code, the
                                // order DBGetEnumValueCaption uses.
                                captionCTree.Set("ev", item.EnumCode.ToString(), item.EnumValueCode.ToString(), item.EnumValueCaption); // Enumvalues
                            }
                            foreach (var item in databaseCaption.PidCaptions)
                            {
                                captionCTree.Set("pid", item.PidNumber.ToString(), item.PidCaption); // Pids
                            }
                            foreach (var item in databaseCaption.PpidCaptions)
                            {
                                captionCTree.Set("ppid", item.PpidNumber.ToString(), item.PpidCaption);
                            }
                            foreach (var item in databaseCaption.PidSubCaptions)
                            {
                                // Bit-level captions add the bit number as a second key part after
                                // the PID or PPID number.
                                captionCTree.Set("pidSub", item.PidNumber.ToString(), item.BitNumber.ToString(), item.PidSubCaption); // Pidsubs
                            }
                            foreach (var item in databaseCaption.PpidSubCaptions)
                            {
                                captionCTree.Set("ppidSub", item.PpidNumber.ToString(), item.BitNumber.ToString(), item.PpidSubCaption); // Ppidsubs
                            }
                            foreach (var item in databaseCaption.FmiCaptions)
                            {
                                captionCTree.Set("fmi", item.FmiNumber.ToString(), item.FmiCaption); // Fmis
                            }
                            foreach (var item in databaseCaption.CommonSidCaptions)
                            {
                                captionCTree.Set("cSid", item.SidNumber.ToString(), item.SidCaption); // Common Sids
                            }
                            foreach (var item in databaseCaption.SpecificSidCaptions)
                            {
                                // Specific SIDs are keyed by SID group, not by MID;
                                // DBGetSIDCaption maps the MID to its group before reading.
                                captionCTree.Set("sSid", item.SidGroup.ToString(), item.SidNumber.ToString(), item.SidCaption); // Specific Sids
                            }
                            foreach (var item in databaseCaption.CommonPSidCaptions)
                            {
                                captionCTree.Set("cPSid", item.PSidNumber.ToString(), item.PSidCaption); // Common PSids
                            }
                            foreach (var item in databaseCaption.SpecificPSidCaptions)
                            {
                                // Specific PSIDs are keyed by MID directly, unlike specific SIDs.
                                captionCTree.Set("sPSid", item.MidNumber.ToString(), item.PSidNumber.ToString(), item.PSidCaption); // Specific PSids
                            }
                            foreach (var item in databaseCaption.PSidFmiCaptions)
                            {
                                // FMI captions tied to a PSID use three key parts: MID, PSID
                                // number, FMI number.
                                captionCTree.Set("PSidFmi", item.MidNumber.ToString(), item.PSidNumber.ToString(), item.FmiNumber.ToString(), item.FmiCaption); // PSid FMIs
                            }
                        }
                        finally
                        {
                            captionCTree.StopBulk();
                            captionCTree.Close();
                        }

                        // The source object is serialized, compressed and encrypted again and
                        // written back under the same name.
                        byte[] jsonBlob = databaseCaption.SerializeAndCompress(new Tea2DatabaseCaptionJsonContext());
                        byte[] encryptedAndCompressed = _sc.Encrypt(jsonBlob);
                        // The file is deleted before the new bytes are written; if the write then
                        // fails, only the .ctree remains, and the check above skips this name on
                        // later calls.
                        File.Delete(cacheFolderPath + "/Tea2Cap/" + fileName);
                        File.WriteAllBytes(cacheFolderPath + "/Tea2Cap/" + fileName, encryptedAndCompressed);
                    }
                }

                // Search by code without regard to case; an unknown code sets _currentLanguage to
                // null but leaves the existing trees, so captions keep coming from the previous
                // language while the call reports WANTED_DATA_NOT_AVAILABLE.
                this._currentLanguage = this.Tea2DatabaseAll.DatabaseMetadata.Languages.FirstOrDefault(l => l.LanguageCode.ToUpper() == szLanguageCode.ToUpper());
                if (this._currentLanguage != null)
                {
                    // LanguageId takes the id of the matched entry; dashed and undashed codes of
                    // one language give the same id.
                    this.Tea2DatabaseAll.LanguageId = this._currentLanguage.LanguageID;

                    // The tree path uses the code as the caller passed it, not as stored in the
                    // list, so the casing has to match the file name where the file system
                    // distinguishes case.
                    this.Tea2DatabaseAll.CapCtree = new Tea2CaptionCTree(cacheFolderPath + "/Tea2Cap/" + szLanguageCode + ".ctree", _sc);

                    // For any language other than English a second tree on en-GB.ctree serves as
                    // fallback. When switching to en-GB, EnglishCapCtree keeps whatever it held
                    // before.
                    if (szLanguageCode.ToUpper() != "EN-GB")
                    {
                        this.Tea2DatabaseAll.EnglishCapCtree = new Tea2CaptionCTree(cacheFolderPath + "/Tea2Cap/en-GB.ctree", _sc);
                    }
                    return APCIDBReturnCodes.SUCCESS;
                }
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// Same lookup pattern as most caption getters here: clear the output, read from the
        /// current tree, read from the English tree when the first result is null or empty and that
        /// tree exists, and report WANTED_DATA_NOT_AVAILABLE when both are empty.
        /// </summary>
        public APCIDBReturnCodes DBGetEnumCaption(int nEnumCode, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("e", nEnumCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("e", nEnumCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Cursor shared by DBGetFirstEnumValue and DBGetNextEnumValue; each First call replaces
        /// the list, so only one enum enumeration can run at a time per instance.
        /// </summary>
        int DBGetFirstEnumValue_index;
        List<Apci_EnumValue> DBGetFirstEnumValue_items;

        /// <summary>
        /// Collects the enum values with the given enum code in metadata order and returns the
        /// first one together with the total count. When nothing matches, the ref outputs keep the
        /// caller's values.
        /// </summary>
        public APCIDBReturnCodes DBGetFirstEnumValue(int nEnumCode, ref byte bEnumValueCode, ref double dEnumValue, ref int nCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                this.DBGetFirstEnumValue_index = 0;
                this.DBGetFirstEnumValue_items = this.Tea2DatabaseAll.DatabaseMetadata.EnumValues.Where(p => p.EnumCode == nEnumCode).ToList();
                if (this.DBGetFirstEnumValue_items.Count == 0)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bEnumValueCode = DBGetFirstEnumValue_items[this.DBGetFirstEnumValue_index].EnumValueCode;
                dEnumValue = DBGetFirstEnumValue_items[this.DBGetFirstEnumValue_index].EnumValue;
                nCount = DBGetFirstEnumValue_items.Count;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Advances the cursor. With three values, First returns index 0, two Next calls return 1
        /// and 2, and the third Next zeroes the outputs and returns WANTED_DATA_NOT_AVAILABLE;
        /// further calls keep doing so as the index keeps growing. DBGetFirstEnumValue must have
        /// run first so that the list is set.
        /// </summary>
        public APCIDBReturnCodes DBGetNextEnumValue(ref byte bEnumValueCode, ref double dEnumValue)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                this.DBGetFirstEnumValue_index++;
                if (this.DBGetFirstEnumValue_index >= DBGetFirstEnumValue_items.Count())
                {
                    bEnumValueCode = 0;
                    dEnumValue = 0.0;
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bEnumValueCode = DBGetFirstEnumValue_items[this.DBGetFirstEnumValue_index].EnumValueCode;
                dEnumValue = DBGetFirstEnumValue_items[this.DBGetFirstEnumValue_index].EnumValue;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// PID captions are keyed by pid and the PID number, with the same English fallback as the
        /// enum caption.
        /// </summary>
        public APCIDBReturnCodes DBGetPIDCaption(short sPID, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("pid", sPID);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("pid", sPID);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// PPID captions use the ppid tag; PIDs and PPIDs with the same number have separate
        /// entries.
        /// </summary>
        public APCIDBReturnCodes DBGetPPIDCaption(short sPPID, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("ppid", sPPID);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("ppid", sPPID);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Converts the metadata update time to an OLE Automation date: whole days in the integer
        /// part, time of day as the fraction.
        /// </summary>
        public APCIDBReturnCodes DBGetLastUpdateDate(ref double dDate)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                dDate = this.Tea2DatabaseAll.DatabaseMetadata.LastUpdatedDate.ToOADate();
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Resolves the MID to its SID group, tries the group-specific caption in both languages,
        /// then the common SID caption in both languages. An unknown MID fails at once without
        /// trying the common caption, and SingleOrDefault throws if two MID rows share the number.
        /// </summary>
        public APCIDBReturnCodes DBGetSIDCaption(byte bMid, short sSID, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                var mid = Tea2DatabaseAll.DatabaseMetadata.Mids.SingleOrDefault(p => p.MidNumber == bMid);
                if (mid == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                string caption = this.Tea2DatabaseAll.CapCtree.Get("sSid", mid.SIDGroup, sSID);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("sSid", mid.SIDGroup, sSID);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    string commonCaption = this.Tea2DatabaseAll.CapCtree.Get("cSid", sSID);
                    if (string.IsNullOrEmpty(commonCaption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                    {
                        commonCaption = this.Tea2DatabaseAll.EnglishCapCtree.Get("cSid", sSID);
                    }
                    if (string.IsNullOrEmpty(commonCaption))
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                    szCaption.Append(commonCaption);
                    return APCIDBReturnCodes.SUCCESS;
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Reads the ev entry keyed by enum code and value code, the same key order DBSetLanguage
        /// used when storing.
        /// </summary>
        public APCIDBReturnCodes DBGetEnumValueCaption(int nEnumCode, byte bEnumValueCode, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("ev", nEnumCode, bEnumValueCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("ev", nEnumCode, bEnumValueCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        public static APCIDBReturnCodes DBFilter_SetProductId(int hFilter, int nProductId)
        {
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Static, so the language cursor is shared by every instance of this class, while the
        /// other cursors are per instance.
        /// </summary>
        private static int DBGetFirstLanguage_index;
        private static List<Apci_Language> DBGetFirstLanguage_items;

        /// <summary>
        /// Lists only codes containing a dash, e.g. en-GB but not engGB, in list order. lCount and
        /// isPresent are set only on success; an empty result leaves them as the caller passed
        /// them.
        /// </summary>
        public APCIDBReturnCodes DBGetFirstLanguage(byte isDashInCode, ref int lCount, StringBuilder szLangCode, ref byte isPresent)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szLangCode.Clear();
                Tea2ApciDataContext.DBGetFirstLanguage_items = this.Tea2DatabaseAll.DatabaseMetadata.Languages.Where(p => p.LanguageCode.Contains('-')).ToList();
                Tea2ApciDataContext.DBGetFirstLanguage_index = 0;
                if (Tea2ApciDataContext.DBGetFirstLanguage_items.Count == 0)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                lCount = Tea2ApciDataContext.DBGetFirstLanguage_items.Count;
                szLangCode.Append(Tea2ApciDataContext.DBGetFirstLanguage_items[Tea2ApciDataContext.DBGetFirstLanguage_index].LanguageCode);
                isPresent = 1;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Continues the list built by the last DBGetFirstLanguage call on any instance; past the
        /// end it returns WANTED_DATA_NOT_AVAILABLE with an empty output and leaves isPresent
        /// unchanged.
        /// </summary>
        public APCIDBReturnCodes DBGetNextLanguage(StringBuilder szLangCode, ref byte isPresent)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szLangCode.Clear();
                Tea2ApciDataContext.DBGetFirstLanguage_index++;
                if (Tea2ApciDataContext.DBGetFirstLanguage_index >= Tea2ApciDataContext.DBGetFirstLanguage_items.Count())
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szLangCode.Append(Tea2ApciDataContext.DBGetFirstLanguage_items[Tea2ApciDataContext.DBGetFirstLanguage_index].LanguageCode);
                isPresent = 1;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Lookup with English fallback that returns the raw result, possibly null or empty, so
        /// each caller chooses its own return code; this overload takes three key parts.
        /// </summary>
        private string GetCaption(string key, object key1, object key2, object key3)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                string caption = this.Tea2DatabaseAll.CapCtree.Get(key, key1, key2, key3);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get(key, key1, key2, key3);
                }
                return caption;
            }
        }

        /// <summary>
        /// Two-part form of the same lookup, used for MID-specific PSID captions.
        /// </summary>
        private string GetCaption(string key, object key1, object key2)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                string caption = this.Tea2DatabaseAll.CapCtree.Get(key, key1, key2);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get(key, key1, key2);
                }
                return caption;
            }
        }

        /// <summary>
        /// One-part form; it takes no lock of its own, and its caller here already holds one.
        /// </summary>
        private string GetCaption(string key, object key1)
        {
            string caption = this.Tea2DatabaseAll.CapCtree.Get(key, key1);
            if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
            {
                caption = this.Tea2DatabaseAll.EnglishCapCtree.Get(key, key1);
            }
            return caption;
        }

        /// <summary>
        /// Tries the MID-specific caption and then the common one; each step already falls back to
        /// English, so the order is specific current, specific English, common current, common
        /// English.
        /// </summary>
        public APCIDBReturnCodes DBGetPSIDCaption(byte bMid, short sPSID, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                string caption = GetCaption("sPSid", bMid, sPSID);
                if (string.IsNullOrEmpty(caption))
                {
                    caption = GetCaption("cPSid", sPSID);
                    if (string.IsNullOrEmpty(caption))
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// FMI captions are generic across PSIDs; DBGetPSIDFMICaption uses this when no
        /// PSID-specific FMI text exists.
        /// </summary>
        public APCIDBReturnCodes DBGetFMICaption(byte bFMI, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("fmi", bFMI);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("fmi", bFMI);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Fills both outputs. The PSID caption has to exist or the call fails with the FMI output
        /// left empty. The FMI text is the PSID-specific one when present, else the generic FMI
        /// caption.
        /// </summary>
        public APCIDBReturnCodes DBGetPSIDFMICaption(byte bMid, short sPSID, byte bFMI, StringBuilder szPSIDCaption, StringBuilder szFMICaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szPSIDCaption.Clear();
                szFMICaption.Clear();
                // The specific FMI lookup runs before the PSID check, and its result is only used
                // once the PSID caption is found.
                string caption = GetCaption("PSidFmi", bMid, sPSID, bFMI);
                // DBGetPSIDCaption clears and refills szPSIDCaption itself.
                if (DBGetPSIDCaption(bMid, sPSID, szPSIDCaption) != APCIDBReturnCodes.SUCCESS)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                if (!string.IsNullOrEmpty(caption))
                {
                    szFMICaption.Append(caption);
                }
                else
                {
                    if (DBGetFMICaption(bFMI, szFMICaption) != APCIDBReturnCodes.SUCCESS)
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                }

                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Cursor for the unit enumeration pair; replaced on each DBGetFirstUnitCodeForQuantityCode
        /// call.
        /// </summary>
        int DBGetFirstUnitCodeForQuantityCode_index;
        List<Apci_Unit> DBGetFirstUnitCodeForQuantityCode_items;

        /// <summary>
        /// Lists the units of one quantity ordered by unit code and returns the first one with the
        /// count. With a measurement locale set, each unit is copied with DefaultUnit recomputed;
        /// with no locale the stored flags come back as they are.
        /// </summary>
        public APCIDBReturnCodes DBGetFirstUnitCodeForQuantityCode(byte bQuantityCode, ref byte bUnitCode, ref byte bUnitGroup, ref byte bDefaultUnit, ref byte bVisible, ref int nCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstUnitCodeForQuantityCode_items = this.Tea2DatabaseAll.DatabaseMetadata.Units.Where(p => p.QuantityCode == bQuantityCode).OrderBy(p => p.UnitCode).ToList();
                if (_currentMeasurementLocale != 0)
                {
                    // Rows of the current locale for this quantity. If they name units 2 and 7,
                    // units 2 and 7 come back with DefaultUnit 1 and all others with 0; the
                    // SingleOrDefault below throws if the same unit code appears twice among these
                    // rows.
                    var measurementLocaleUnits = this.Tea2DatabaseAll.DatabaseMetadata.MeasurementLocaleUnits.Where(x => (x.MeasurementLocale == _currentMeasurementLocale || _currentMeasurementLocale == 0) && x.QuantityCode == bQuantityCode).ToList();
                    // Copies, so the shared metadata keeps its flags: a unit of the measurement locale is
                    // the default unit, any other is not.
                    DBGetFirstUnitCodeForQuantityCode_items = DBGetFirstUnitCodeForQuantityCode_items.Select(p => new Apci_Unit { QuantityCode = p.QuantityCode, UnitCode = p.UnitCode, UnitGroup = p.UnitGroup, DefaultUnit = (byte)(measurementLocaleUnits.SingleOrDefault(m => m.MeasurementLocaleUnitCode == p.UnitCode) != null ? 1 : 0), Visible = p.Visible }).ToList();
                }

                // The index is reset only after the list is rebuilt; on an empty list the ref
                // outputs keep the caller's values and nCount is not written.
                DBGetFirstUnitCodeForQuantityCode_index = 0;
                if (DBGetFirstUnitCodeForQuantityCode_items.Count == 0)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bUnitCode = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].UnitCode;
                bUnitGroup = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].UnitGroup;
                bDefaultUnit = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].DefaultUnit;
                bVisible = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].Visible;
                nCount = DBGetFirstUnitCodeForQuantityCode_items.Count;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Advances the unit cursor; past the end every output is zeroed and
        /// WANTED_DATA_NOT_AVAILABLE returned, and DBGetFirstUnitCodeForQuantityCode must have run
        /// first so that the list is set.
        /// </summary>
        public APCIDBReturnCodes DBGetNextUnitCodeForQuantityCode(ref byte bUnitCode, ref byte bUnitGroup, ref byte bDefaultUnit, ref byte bVisible)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstUnitCodeForQuantityCode_index++;
                if (DBGetFirstUnitCodeForQuantityCode_index >= DBGetFirstUnitCodeForQuantityCode_items.Count())
                {
                    bUnitCode = 0;
                    bUnitGroup = 0;
                    bDefaultUnit = 0;
                    bVisible = 0;
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bUnitCode = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].UnitCode;
                bUnitGroup = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].UnitGroup;
                bDefaultUnit = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].DefaultUnit;
                bVisible = DBGetFirstUnitCodeForQuantityCode_items[DBGetFirstUnitCodeForQuantityCode_index].Visible;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// The signature takes the unit first, but the key is quantity then unit, matching how
        /// DBSetLanguage stored the u entries.
        /// </summary>
        public APCIDBReturnCodes DBGetUnitCaption(byte bUnitCode, byte bQuantityCode, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("u", bQuantityCode, bUnitCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("u", bQuantityCode, bUnitCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Quantity captions use the single-part q key.
        /// </summary>
        public APCIDBReturnCodes DBGetQuantityCaption(byte bQuantityCode, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("q", bQuantityCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("q", bQuantityCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Applies the one conversion row for the quantity, source unit and target unit through
        /// ScaleValue. With Resolution 1.8, Offset 32, PreOffset 0 and Invert 0, an input of 100
        /// gives 212. A missing row leaves both outputs unchanged, and more than one matching row
        /// makes SingleOrDefault throw.
        /// </summary>
        public APCIDBReturnCodes DBConvertNumericDataToUnit(double dInValue, byte bQuantityCode, byte bUnitCode, byte bUnitToCode, ref double dOutValue, ref short sDeltaNumberOfDecimals)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                Apci_UnitTo converter = Tea2DatabaseAll.DatabaseMetadata.UnitTos.SingleOrDefault(p => p.UnitCode == bUnitCode && p.QuantityCode == bQuantityCode && p.UnitToCode == bUnitToCode);
                if (converter == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                dOutValue = ScaleValue(dInValue, converter.Invert, converter.PreOffset, converter.Resolution, converter.Offset);
                // The decimal delta comes straight from the row; the caller applies it to its own
                // decimal count.
                sDeltaNumberOfDecimals = converter.DeltaNumberOfDecimals;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Criteria gathered through the DBFilter_* calls and read by Tea2DbRequest.Execute. Lists
        /// left null mean no restriction of that kind. MswPartnumber has to be set, to a part
        /// number or *ANY*, before execution, because DBGetFirstParameterCode throws on null.
        /// </summary>
        private class Tea2DbFilter
        {
            /// <summary>
            /// Non-empty means the request returns couplings of these codes instead of parameter
            /// properties.
            /// </summary>
            public List<string> CoupledWithParameterCodes { get; internal set; }
            public byte Mid { get; internal set; }
            /// <summary>
            /// Passed as the software part number to every lookup during execution.
            /// </summary>
            public string MswPartnumber { get; internal set; }
            public string Dst1Partnumber { get; internal set; }
            /// <summary>
            /// Inclusive ids keep only codes found in one of their filter groups; exclusive ids
            /// drop codes found in any of theirs.
            /// </summary>
            public List<int> InclusiveFilterIds { get; internal set; }
            public List<int> ExclusiveFilterIds { get; internal set; }
            /// <summary>
            /// Empty or null becomes level 0, all levels, when the request runs.
            /// </summary>
            public List<byte> ParameterLevels { get; internal set; }
            /// <summary>
            /// 0 means no group restriction in DBGetFirstParameterCode.
            /// </summary>
            public int Group { get; internal set; }
        }

        /// <summary>
        /// The dictionary is created on first use, and handles count up from 1.
        /// </summary>
        public APCIDBReturnCodes DBFilter_Create(ref int hFilter)
        {
            Tea2DbFilter newFilter = new Tea2DbFilter();
            _filterNum++;
            if (_dbFilters == null)
            {
                _dbFilters = new Dictionary<int, Tea2DbFilter>();
            }
            _dbFilters.Add(_filterNum, newFilter);
            hFilter = _filterNum;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Removes the handle; an unknown handle gives WANTED_DATA_NOT_AVAILABLE.
        /// </summary>
        public APCIDBReturnCodes DBFilter_Delete(int hFilter)
        {
            if (_dbFilters.Remove(hFilter))
            {
                return APCIDBReturnCodes.SUCCESS;
            }
            return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
        }

        /// <summary>
        /// Each single-value setter rejects an unknown handle with WANTED_DATA_NOT_AVAILABLE and
        /// otherwise overwrites the earlier value.
        /// </summary>
        public APCIDBReturnCodes DBFilter_SetMID(int hFilter, byte bMid)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            _dbFilters[hFilter].Mid = bMid;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// The software part number chooses the MSW data and is also copied into the parameter
        /// buffer by DBGetParameterProperties.
        /// </summary>
        public APCIDBReturnCodes DBFilter_SetSWPartNumber(int hFilter, string szSWPartNumber)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            _dbFilters[hFilter].MswPartnumber = szSWPartNumber;
            return APCIDBReturnCodes.SUCCESS;
        }

        public APCIDBReturnCodes DBFilter_SetDS1PartNumber(int hFilter, string szDS1PartNumber)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            _dbFilters[hFilter].Dst1Partnumber = szDS1PartNumber;
            return APCIDBReturnCodes.SUCCESS;
        }

        public APCIDBReturnCodes DBFilter_SetGroup(int hFilter, int nGroupCode)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var filter = _dbFilters[hFilter];
            filter.Group = nGroupCode;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Levels accumulate; adding the same level twice only repeats the lookup, since Execute
        /// removes duplicate codes.
        /// </summary>
        public APCIDBReturnCodes DBFilter_AddLevel(int hFilter, byte bParameterLevel)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var filter = _dbFilters[hFilter];
            if (filter.ParameterLevels == null)
            {
                filter.ParameterLevels = new List<byte>();
            }
            filter.ParameterLevels.Add(bParameterLevel);
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Runs the request against the filter and reports the row count: couplings when the filter
        /// has coupled-with codes, otherwise parameter rows. Zero rows gives
        /// WANTED_DATA_NOT_AVAILABLE even though the request has run. It takes no lock itself; the
        /// lookups it calls take their own.
        /// </summary>
        public APCIDBReturnCodes DBRequest_Execute(int hRequest, int hFilter, ref int nCount)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var filter = _dbFilters[hFilter];
            // A filter that exists with a request that does not still fails here, before anything
            // is executed.
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.Execute(filter);

            // The count source follows the same switch Execute uses, so nCount matches the
            // collection that the row getters read.
            if (filter.CoupledWithParameterCodes != null && filter.CoupledWithParameterCodes.Count > 0)
            {
                nCount = request._couplings.Count;
            }
            else
            {
                nCount = request._parameterPropertiesData.Count;
            }
            if (nCount == 0)
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Only increments the index; moving past the count from DBRequest_Execute makes the row
        /// getters throw on the list index.
        /// </summary>
        public APCIDBReturnCodes DBRequest_MoveNext(int hRequest)
        {
            _dbRequests[hRequest]._index++;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Adding any code switches the request output from parameter properties to couplings.
        /// </summary>
        public APCIDBReturnCodes DBFilter_AddCoupledWith(int hFilter, string szParameterCode)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var filter = _dbFilters[hFilter];
            if (filter.CoupledWithParameterCodes == null)
            {
                filter.CoupledWithParameterCodes = new List<string>();
            }
            filter.CoupledWithParameterCodes.Add(szParameterCode);
            return APCIDBReturnCodes.SUCCESS;
        }

        public APCIDBReturnCodes DBRequest_AddCoupledParameterData(int hRequest)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.AddCoupledParameterData = true;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Reads the coupling at the current index: its id and parent id, the filtered parameter's
        /// own code (Item1), and the coupled value. Any non-zero operator is reduced to 1, zero
        /// stays 0.
        /// </summary>
        public APCIDBReturnCodes DBRequest_GetCoupledParameterData(int hRequest, ref int nCouplingId, ref int nCouplingParentId, StringBuilder szParameterCode, ref double dCoupledValue, ref byte bOperator)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var coupledValue = request._couplings[request._index];
            nCouplingId = coupledValue.Item2.couplingId;
            nCouplingParentId = coupledValue.Item2.couplingParentId;
            szParameterCode.Clear();
            szParameterCode.Append(coupledValue.Item1);
            dCoupledValue = coupledValue.Item2.coupledValue;
            bOperator = (byte)((int)coupledValue.Item2.bOperator != 0 ? 1 : 0);
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// bExclusive equal to 1 adds to the exclusive list; any other value adds to the inclusive
        /// list.
        /// </summary>
        public APCIDBReturnCodes DBFilter_AddFilterId(int hFilter, int nFilterId, byte bExclusive)
        {
            if (_dbFilters == null || !_dbFilters.ContainsKey(hFilter))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            var filter = _dbFilters[hFilter];

            if (bExclusive == 1)
            {
                if (filter.ExclusiveFilterIds == null)
                {
                    filter.ExclusiveFilterIds = new List<int>();
                }
                filter.ExclusiveFilterIds.Add(nFilterId);
            }
            else
            {
                if (filter.InclusiveFilterIds == null)
                {
                    filter.InclusiveFilterIds = new List<int>();
                }
                filter.InclusiveFilterIds.Add(nFilterId);
            }
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Each request gets the next handle and a reference to this context, which its Execute
        /// uses for every lookup.
        /// </summary>
        public APCIDBReturnCodes DBRequest_Create(ref int hRequest)
        {
            _requestNum++;
            Tea2DbRequest newRequest = new Tea2DbRequest(_requestNum, this);
            if (_dbRequests == null)
            {
                _dbRequests = new Dictionary<int, Tea2DbRequest>();
            }
            _dbRequests.Add(_requestNum, newRequest);
            hRequest = _requestNum;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Removes the request; an unknown handle gives WANTED_DATA_NOT_AVAILABLE.
        /// </summary>
        public APCIDBReturnCodes DBRequest_Delete(int hRequest)
        {
            if (_dbRequests.Remove(hRequest))
            {
                return APCIDBReturnCodes.SUCCESS;
            }
            return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
        }

        /// <summary>
        /// A query whose flags are set through DBRequest_Add*. Execute fills
        /// _parameterPropertiesData or _couplings, and the DBRequest_Get* methods read the row at
        /// _index. Execute calls DBGetFirstParameterCode on the owning context, which replaces that
        /// context's parameter-code cursor, so a running DBGetFirst/NextParameterCode enumeration
        /// starts over after a request executes.
        /// </summary>
        private class Tea2DbRequest
        {
            /// <summary>
            /// The owning context, through which all metadata, caption and MSW lookups are made.
            /// </summary>
            private readonly Tea2ApciDataContext tea2ApciDataContext;

            public int Id { get; set; }

            public bool ParameterProperties { get; internal set; }
            public bool AddParameterCode { get; internal set; }
            public bool AddParameterCaption { get; internal set; }
            public bool AddParameterDescription { get; internal set; }
            public bool AddCoupledParameterData { get; internal set; }

            public Tea2DbRequest(int id, Tea2ApciDataContext tea2ApciDataContext)
            {
                Id = id;
                this.tea2ApciDataContext = tea2ApciDataContext;
            }

            /// <summary>
            /// Row position for the getters; advanced by DBRequest_MoveNext.
            /// </summary>
            public int _index { get; set; }

            /// <summary>
            /// Keyed by parameter code; the getters read rows by position through Keys.ToList() or
            /// Values.ToList() on each call.
            /// </summary>
            public Dictionary<string, ParameterData> _parameterPropertiesData { get; set; }

            /// <summary>
            /// Item1 is the filtered parameter's code; Item2 holds the coupling and the code of the
            /// parameter it couples to.
            /// </summary>
            public List<Tuple<string, Coupling>> _couplings { get; set; }

            /// <summary>
            /// Collects parameter codes for the filter's MID and software across each requested
            /// level and removes duplicates. After each DBGetFirstParameterCode call it reads the
            /// context's cursor list; that call empties the list before any failure exit, so a
            /// failed lookup adds nothing.
            /// </summary>
            private List<string> GetParametersPerTuple(Tea2DbFilter filter, byte mid, string mswPartNumber)
            {
                List<string> parameterCodes = new List<string>();
                if (filter.ParameterLevels == null || filter.ParameterLevels.Count == 0)
                {
                    // Written back into the filter, so the default also holds for later executions
                    // of the same filter.
                    filter.ParameterLevels = [0]; // Default to all parameters
                }

                int group = filter.Group;
                foreach (byte level in filter.ParameterLevels)
                {
                    StringBuilder parameterCode = new StringBuilder("");
                    int nCount = 0;
                    tea2ApciDataContext.DBGetFirstParameterCode(mid, mswPartNumber, level, group, parameterCode, ref nCount);

                    if (tea2ApciDataContext.listItems_DBGetFirstParameterCode != null)
                    {
                        parameterCodes.AddRange(tea2ApciDataContext.listItems_DBGetFirstParameterCode.Select(p => p.ParameterCode).ToList());
                    }
                }

                // Levels can overlap, e.g. level 0 plus level 2 returns level-2 codes twice;
                // Distinct keeps the first occurrence.
                return parameterCodes.Distinct().ToList();
            }

            /// <summary>
            /// Finds the parameter in the MSW data by code and returns one tuple per
            /// coupled-parameter row whose ParameterId is that parameter's id, carrying the code of
            /// the coupled-to parameter. Unknown software or an unknown parameter gives an empty
            /// list.
            /// </summary>
            private List<Tuple<string, Coupling>> GetCouplings(string msw, string parameterCode)
            {
                List<Tuple<string, Coupling>> couplings = new List<Tuple<string, Coupling>>();

                var mswDatabase = tea2ApciDataContext.GetMsw(msw);
                if (mswDatabase == null)
                {
                    return couplings;
                }

                // SingleOrDefault throws if the MSW data lists the code twice, e.g. once per MID.
                Apci_MswParameter param = mswDatabase.MswParameters.SingleOrDefault(p => p.ParameterCode == parameterCode);
                if (param == null)
                {
                    return couplings;
                }

                // Single below throws if a coupling names a parameter id that has no MSW row.
                var coupledParameters = mswDatabase.CoupledParameters.Where(p => p.ParameterId == param.Id).ToList();
                foreach (Apci_CoupledParameter coup in coupledParameters)
                {
                    couplings.Add(new Tuple<string, Coupling>(
                        parameterCode,
                        new Coupling(
                            coup.Id,
                            coup.ParentId,
                            coup.CoupledParameterValue,
                            (BinaryOperator)(int)coup.Operator,
                            mswDatabase.MswParameters.Single(p => p.Id == coup.CoupledParameterId).ParameterCode)));
                }

                return couplings;
            }

            /// <summary>
            /// Order of filtering: collect codes, drop codes in any exclusive filter group, keep
            /// only codes in some inclusive group, then either keep only coupled-with codes and
            /// gather their couplings, or build a row per code in code order. Both result
            /// collections are recreated first, so results of an earlier execution are discarded.
            /// </summary>
            internal void Execute(Tea2DbFilter filter)
            {
                // _index is not reset here; the row getters read from whatever index the request
                // already holds.
                _parameterPropertiesData = new Dictionary<string, ParameterData>();
                _couplings = new List<Tuple<string, Coupling>>();

                // A map keyed by MID with one entry holds the rows; the loops at the end flatten
                // it with SelectMany.
                ParameterPropertiesData parameterPropertiesData = new ParameterPropertiesData();
                byte mid = filter.Mid;
                string mswPartNumber = filter.MswPartnumber;
                Dictionary<string, ParameterData> parDataPerFilter = new Dictionary<string, ParameterData>();
                parameterPropertiesData.ParameterProperties.Add(mid, parDataPerFilter);

                List<string> parameterCodes = GetParametersPerTuple(filter, mid, mswPartNumber);

                // With codes A, B, C and an exclusive group containing B, A and C remain.
                if (filter.ExclusiveFilterIds != null && filter.ExclusiveFilterIds.Count > 0)
                {
                    // Exclusive filtering
                    var filterGroups = tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.FilterGroups.Where(p => filter.ExclusiveFilterIds.Contains(p.FilterGroupID)).ToList();
                    // Iterates a copy because the loop removes from the list it would otherwise be
                    // enumerating.
                    foreach (string paramCode in parameterCodes.ToList())
                    {
                        if (filterGroups.Any(p => p.ParameterCode == paramCode))
                        {
                            parameterCodes.Remove(paramCode);
                        }
                    }
                }

                // With codes A and C and inclusive groups containing A and D, only A remains; a
                // code survives if any selected group lists it.
                if (filter.InclusiveFilterIds != null && filter.InclusiveFilterIds.Count > 0)
                {
                    // Inclusive filtering
                    var filterGroups = tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.FilterGroups.Where(p => filter.InclusiveFilterIds.Contains(p.FilterGroupID)).ToList();
                    foreach (string paramCode in parameterCodes.ToList())
                    {
                        if (filterGroups.All(p => p.ParameterCode != paramCode))
                        {
                            parameterCodes.Remove(paramCode);
                        }
                    }
                }

                // Parameter rows are not built in this branch, so _parameterPropertiesData stays
                // empty and DBRequest_Execute counts couplings instead.
                if (filter.CoupledWithParameterCodes != null && filter.CoupledWithParameterCodes.Count > 0)
                {
                    // Inclusive filtering on coupled
                    foreach (string paramCode in parameterCodes.ToList())
                    {
                        if (!filter.CoupledWithParameterCodes.Contains(paramCode))
                        {
                            parameterCodes.Remove(paramCode);
                        }
                    }

                    // Couplings are looked up in the filter's software, one call per remaining
                    // code, and appended in list order.
                    foreach (string parameterCode in parameterCodes.ToList())
                    {
                        _couplings.AddRange(GetCouplings(filter.MswPartnumber, parameterCode));
                    }
                }
                else
                {
                    // Rows are built in code order; each row looks up caption, description and
                    // properties, ignoring their return codes.
                    foreach (string parameterCode in parameterCodes.OrderBy(p => p))
                    {
                        ParameterData parData = new ParameterData();

                        StringBuilder caption = new StringBuilder("");
                        // A missing caption leaves an empty string; the same holds for the
                        // description below.
                        tea2ApciDataContext.DBGetParameterCaption(parameterCode, caption);

                        StringBuilder description = new StringBuilder("");
                        tea2ApciDataContext.DBGetParameterDescription(parameterCode, description);

                        // On failure ParStruc is the empty struct DBGetParameterProperties creates
                        // before its checks, so the row still gets added.
                        tea2ApciDataContext.DBGetParameterProperties(parameterCode, mid, mswPartNumber, filter.Dst1Partnumber, out ParameterStruct ParStruc);

                        parData.Caption = caption.ToString();
                        parData.Description = description.ToString();
                        // The binding records the MID, software and DS1 part numbers the
                        // properties were computed for, together with the code.
                        parData.ParameterBinding = new ParameterBinding(ParStruc, new MidMswDst1Tuple(mid, filter.MswPartnumber, filter.Dst1Partnumber), parameterCode);
                        parData.ParStruct = ParStruc;
                        parDataPerFilter.Add(parameterCode, parData);
                    }
                }

                // Delete information that wasn't requested from the request
                foreach (var item in parameterPropertiesData.ParameterProperties.SelectMany(x => x.Value))
                {
                    // Captions and descriptions are always looked up and then nulled unless their
                    // flag was set before Execute; setting a flag afterwards does not bring them
                    // back.
                    if (!this.AddParameterCaption)
                    {
                        item.Value.Caption = null;
                    }
                    if (!this.AddParameterDescription)
                    {
                        item.Value.Description = null;
                    }
                    // Leaves the binding and the row pointing at the same struct object.
                    item.Value.ParameterBinding.parameterStruct = item.Value.ParStruct;
                }

                // Finalize request with sorted parameters
                foreach (var item in parameterPropertiesData.ParameterProperties.SelectMany(x => x.Value))
                {
                    // Keys come from one dictionary, so Add cannot meet a duplicate here.
                    _parameterPropertiesData.Add(item.Key, item.Value);
                }
            }
        }

        public APCIDBReturnCodes DBRequest_AddParameterProperties(int hRequest)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.ParameterProperties = true;
            return APCIDBReturnCodes.SUCCESS;
        }

        public APCIDBReturnCodes DBRequest_AddParameterCode(int hRequest)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.AddParameterCode = true;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Has to be called before DBRequest_Execute; Execute nulls captions when this flag is
        /// false.
        /// </summary>
        public APCIDBReturnCodes DBRequest_AddParameterCaption(int hRequest)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.AddParameterCaption = true;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Has to be called before DBRequest_Execute; without it descriptions come back null and
        /// DBRequest_GetParameterDescription reports length 0.
        /// </summary>
        public APCIDBReturnCodes DBRequest_AddParameterDescription(int hRequest)
        {
            if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }
            request.AddParameterDescription = true;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// Hands out the result of Clone on the row's struct rather than the stored reference; an
        /// unknown handle leaves ParStruc null.
        /// </summary>
        public APCIDBReturnCodes DBRequest_GetParameterProperties(int hRequest, out ParameterStruct ParStruc)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                ParStruc = null;
                if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                ParameterData ParData = request._parameterPropertiesData.Values.ToList()[request._index];
                // Reads the row at the current index; in coupling mode the parameter list is empty
                // and this indexing throws.
                ParStruc = (ParameterStruct)ParData.ParStruct.Clone();
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// In coupling mode the code returned is the coupled-to parameter's code, not Item1;
        /// otherwise it is the row key at the current index.
        /// </summary>
        public APCIDBReturnCodes DBRequest_GetParameterCode(int hRequest, StringBuilder szParameterCode)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                if (request._couplings.Count > 0)
                {
                    var par = request._couplings.Select(p => p.Item2).ToList()[request._index];
                    szParameterCode.Clear();
                    szParameterCode.Append(par.coupledParameterCode);
                }
                else
                {
                    string ParData = request._parameterPropertiesData.Keys.ToList()[request._index];
                    szParameterCode.Clear();
                    szParameterCode.Append(ParData);
                }
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        public APCIDBReturnCodes DBRequest_GetParameterCaption(int hRequest, StringBuilder szParameterCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                ParameterData ParData = request._parameterPropertiesData.Values.ToList()[request._index];
                szParameterCaption.Clear();
                szParameterCaption.Append(ParData.Caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Copies at most nMaxLength characters and reports the full length, so the caller can
        /// compare the two. A 120-character description with nMaxLength 80 gives the first 80
        /// characters and nCompleteLength 120; a null description gives an empty output and 0.
        /// </summary>
        public APCIDBReturnCodes DBRequest_GetParameterDescription(int hRequest, int nMaxLength, StringBuilder szParameterDescription, ref int nCompleteLength)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                if (!_dbRequests.TryGetValue(hRequest, out Tea2DbRequest request))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                ParameterData ParData = request._parameterPropertiesData.Values.ToList()[request._index];
                szParameterDescription.Clear();
                if (!string.IsNullOrEmpty(ParData.Description))
                {
                    string description = ParData.Description;
                    if (description.Length > nMaxLength)
                    {
                        // Range syntax takes the first nMaxLength characters.
                        description = description[..nMaxLength];
                    }
                    szParameterDescription.Append(description);
                }
                nCompleteLength = ParData.Description?.Length ?? 0;
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Builds a PID struct from the metadata row; an unknown PID gives a new empty struct and
        /// WANTED_DATA_NOT_AVAILABLE.
        /// </summary>
        public APCIDBReturnCodes DBGetPIDProperties(short sPID, out PIDStruct PIDStruc)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                PIDStruc = new PIDStruct();

                var pid = Tea2DatabaseAll.DatabaseMetadata.PIDs.SingleOrDefault(p => p.PidNumber == sPID);
                if (pid == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                double min = pid.Min;
                double max = pid.Max;
                // Only format 0 scales the bounds: Min 0 and Max 250 with Resolution 0.4 and
                // Offset -40 give -40 and 60. Other formats keep the stored bounds.
                if (pid.Format == 0)
                {
                    min = ScaleValue(pid.Min, pid.Invert, pid.PreOffset, pid.Resolution, pid.Offset);
                    max = ScaleValue(pid.Max, pid.Invert, pid.PreOffset, pid.Resolution, pid.Offset);
                }

                PIDStruc = new PIDStruct
                {
                    sPIDNumber = pid.PidNumber,
                    bFormat = pid.Format,
                    bInvert = pid.Invert,
                    bNumberOfDecimals = pid.NumberOfDecimals,
                    bQuantityCode = pid.QuantityCode,
                    bSigned = pid.Signed,
                    bUnitCode = pid.UnitCode,
                    dMax = max,
                    dMin = min,
                    nMask = pid.Mask,
                    nTransmissionUpdatePeriod = pid.TransmissionUpdatePeriod,
                    sOffset = pid.Offset,
                    sPreOffset = pid.PreOffset,
                    sResolution = pid.Resolution,
                    bPriority = pid.Priority
                };
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Same as DBGetPIDProperties for PPIDs, with the same format-0 scaling; the struct has no
        /// priority field to fill.
        /// </summary>
        public APCIDBReturnCodes DBGetPPIDProperties(short sPPID, out PPIDStruct PPIDStruc)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                PPIDStruc = new PPIDStruct();

                var ppid = Tea2DatabaseAll.DatabaseMetadata.PPIDs.SingleOrDefault(p => p.PpidNumber == sPPID);
                if (ppid == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                double min = ppid.Min;
                double max = ppid.Max;
                if (ppid.Format == 0)
                {
                    min = ScaleValue(ppid.Min, ppid.Invert, ppid.PreOffset, ppid.Resolution, ppid.Offset);
                    max = ScaleValue(ppid.Max, ppid.Invert, ppid.PreOffset, ppid.Resolution, ppid.Offset);
                }

                PPIDStruc = new PPIDStruct
                {
                    SPPIDNumber = ppid.PpidNumber,
                    BFormat = ppid.Format,
                    BInvert = ppid.Invert,
                    BNumberOfDecimals = ppid.NumberOfDecimals,
                    BQuantityCode = ppid.QuantityCode,
                    BSigned = ppid.Signed,
                    BUnitCode = ppid.UnitCode,
                    DMax = max,
                    DMin = min,
                    NMask = ppid.Mask,
                    NTransmissionUpdatePeriod = ppid.TransmissionUpdatePeriod,
                    SOffset = ppid.Offset,
                    SPreOffset = ppid.PreOffset,
                    SResolution = ppid.Resolution
                };
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Fills a 20-byte buffer with random bytes, places the RAM read/write password bytes of
        /// the DS1 part number at fixed positions, each XORed with a constant and a random byte of
        /// the same buffer, sets byte 4 from several other bytes, and finally XORs every byte with
        /// a constant. An unknown part number leaves bBuffer null.
        /// </summary>
        public APCIDBReturnCodes DBTestGetTestInfo(string szDS1PartNumber, out TestInfo TestInfoStruc)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                TestInfoStruc = new TestInfo();

                var ram = Tea2DatabaseAll.DatabaseMetadata.RamPasswords.SingleOrDefault(p => p.PartNumber == szDS1PartNumber);
                if (ram == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                // Twenty bytes; every index written below is inside this range.
                TestInfoStruc.bBuffer = new byte[20];

                var buffer = TestInfoStruc.bBuffer;

                // Random fill makes each call's buffer differ; positions 7, 14, 8 and 4 are
                // overwritten below, and the others stay random until the final mask.
                var rng = RandomNumberGenerator.Create();
                rng.GetBytes(buffer);

                // Byte 7 is a constant XORed with random byte 2.
                buffer[7] = 105;
                buffer[7] ^= buffer[2];
                // Low password byte at 14, XORed with a constant and random byte 13; the high byte
                // goes to 8, XORed with another constant and random byte 5.
                buffer[14] = ram.PWReadWriteLowByte;
                buffer[14] ^= 86;
                buffer[14] ^= buffer[13];
                buffer[8] = ram.PWReadWriteHighByte;
                buffer[8] ^= 46;
                buffer[8] ^= buffer[5];
                // Order matters: byte 4 is computed after bytes 8 and 14 hold their password
                // values and before the final mask, from bytes 8, 13, 14, 2, 16, 11 and 5.
                buffer[4] = buffer[8];
                buffer[4] ^= buffer[13];
                buffer[4] ^= buffer[14];
                buffer[4] ^= buffer[2];
                buffer[4] ^= buffer[16];
                buffer[4] ^= buffer[11];
                buffer[4] ^= buffer[5];

                // Applied last to all 20 bytes, including the random ones and byte 4.
                for (var n = 0; n < 20; ++n)
                    buffer[n] ^= 134;

                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Collects, as colon-separated lists, codes whose Max or Min parameter is szParameterCode
        /// and that the given software contains. Codes naming it as their maximum go to
        /// szMinParameterCodes, and codes naming it as their minimum go to szMaxParameterCodes. If
        /// P2 and P3 both have MaxParameterCode P1, the min output for P1 is P2:P3. An empty list
        /// is written as *.
        /// </summary>
        public APCIDBReturnCodes DBGetMinAndMaxParameterCodesForParameterCode(string szParameterCode, byte bMid, string szSWPartNumber, StringBuilder szMinParameterCodes, StringBuilder szMaxParameterCodes)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                // Both scans go over every metadata parameter.
                var maxPars = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.Where(p => p.MaxParameterCode == szParameterCode).ToList();
                var minPars = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.Where(p => p.MinParameterCode == szParameterCode).ToList();

                szMinParameterCodes.Clear();
                szMaxParameterCodes.Clear();

                // Unknown software gives null, the ?. checks below then fail for every code, and
                // both outputs become *.
                var mswDatabase = GetMsw(szSWPartNumber);

                foreach (var par in maxPars.ToList())
                {
                    if (mswDatabase?.MswParameters.Any(p => p.ParameterCode == par.ParameterCode) == true)
                    {
                        if (szMinParameterCodes.Length != 0)
                        {
                            szMinParameterCodes.Append(':');
                        }
                        szMinParameterCodes.Append(par.ParameterCode);
                    }
                }
                foreach (var par in minPars.ToList())
                {
                    if (mswDatabase?.MswParameters.Any(p => p.ParameterCode == par.ParameterCode) == true)
                    {
                        if (szMaxParameterCodes.Length != 0)
                        {
                            szMaxParameterCodes.Append(':');
                        }
                        szMaxParameterCodes.Append(par.ParameterCode);
                    }
                }
                // An asterisk stands for an empty list, so callers never receive an empty string.
                if (szMinParameterCodes.Length == 0)
                {
                    szMinParameterCodes.Append('*');
                }
                if (szMaxParameterCodes.Length == 0)
                {
                    szMaxParameterCodes.Append('*');
                }

                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Looks the code up in the metadata; an unknown code leaves the current locale unchanged.
        /// The stored value is static, so the locale applies to every instance.
        /// </summary>
        public APCIDBReturnCodes DBSetMeasurementLocale(string szMeasurementLocaleCode)
        {
            var measurementLocale = Tea2DatabaseAll.DatabaseMetadata.MeasurementLocales.SingleOrDefault(p => p.MeasurementLocaleCode == szMeasurementLocaleCode);
            if (measurementLocale == null)
            {
                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }

            // A non-zero value makes unit listing recompute the default-unit flags from the locale
            // rows.
            _currentMeasurementLocale = measurementLocale.MeasurementLocale;
            return APCIDBReturnCodes.SUCCESS;
        }

        /// <summary>
        /// 0 means no locale; unit listing then returns the stored default flags.
        /// </summary>
        private static byte _currentMeasurementLocale = 0;
        /// <summary>
        /// Cursor for the parameter-code pair; Tea2DbRequest also reads the list directly after
        /// calling DBGetFirstParameterCode.
        /// </summary>
        int nIndex_DBGetFirstParameterCode;
        List<Apci_ParameterCode> listItems_DBGetFirstParameterCode;

        /// <summary>
        /// Continues the list built by the last DBGetFirstParameterCode call.
        /// </summary>
        public APCIDBReturnCodes DBGetNextParameterCode(StringBuilder szParameterCode)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szParameterCode.Clear();
                nIndex_DBGetFirstParameterCode++;
                if (nIndex_DBGetFirstParameterCode >= listItems_DBGetFirstParameterCode.Count())
                {
                    // Past the end this returns FUNCTION_FAILED_20, while the other Next methods
                    // return WANTED_DATA_NOT_AVAILABLE.
                    return APCIDBReturnCodes.FUNCTION_FAILED_20;
                }
                szParameterCode.Append(listItems_DBGetFirstParameterCode[nIndex_DBGetFirstParameterCode].ParameterCode);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Prefers a caption row for the exact product id and falls back to product id 0; the row
        /// gives a caption id that is read under the pn tag, the same tag used for part number
        /// captions.
        /// </summary>
        public APCIDBReturnCodes DBGetMIDCaption(byte bMid, int nProductId, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                // SingleOrDefault throws when two rows match the same MID and product id.
                var caption = Tea2DatabaseAll.DatabaseMetadata.MIDCaptions.SingleOrDefault(p => p.MidNumber == bMid && p.ProductId == nProductId) ??
                    Tea2DatabaseAll.DatabaseMetadata.MIDCaptions.SingleOrDefault(p => p.MidNumber == bMid && p.ProductId == 0);

                if (caption == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                string captionString = this.Tea2DatabaseAll.CapCtree.Get("pn", caption.CaptionId);
                if (string.IsNullOrEmpty(captionString) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    captionString = this.Tea2DatabaseAll.EnglishCapCtree.Get("pn", caption.CaptionId);
                }
                if (string.IsNullOrEmpty(captionString))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(captionString);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Parameter captions use the parc tag, keyed by parameter code text.
        /// </summary>
        public APCIDBReturnCodes DBGetParameterCaption(string szParameterCode, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("parc", szParameterCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("parc", szParameterCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Descriptions use the pard tag; like captions they fall back to English.
        /// </summary>
        public APCIDBReturnCodes DBGetParameterDescription(string szParameterCode, StringBuilder szDescription)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szDescription.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("pard", szParameterCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("pard", szParameterCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szDescription.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Builds a ParameterStruct for a parameter code, software part number and DS1 part number,
        /// and packs address, password and scaling data into a masked 90-byte buffer with a
        /// checksum. The struct is replaced by an empty one first, so every failure exit returns
        /// that empty struct.
        /// </summary>
        public APCIDBReturnCodes DBGetParameterProperties(string szParameterCode, byte bMid, string szSWPartNumber, string szDS1PartNumber, out ParameterStruct ParStruc)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                ParStruc = new ParameterStruct();

                var par = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.SingleOrDefault(p => p.ParameterCode == szParameterCode);
                if (par == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }

                Apci_MswParameter mswpar;
                Tea2DatabaseMsw mswDatabase;
                bool isParticularSoftware = false;
                // Null or exactly *ANY* (case matters here, unlike in DBGetFirstParameterCode)
                // uses a built-in area and address and a software record whose only SwAdditionals
                // row has byte order 0.
                if (szSWPartNumber == null || szSWPartNumber == "*ANY*")
                {
                    mswpar = new Apci_MswParameter { Address = 32198, AreaNumber = 17 };
                    mswDatabase = new Tea2DatabaseMsw
                    {
                        SwAdditionals = new List<Apci_SwAdditional>
                        {
                            new Apci_SwAdditional { ByteOrder = 0 }
                        }
                    };
                }
                else
                {
                    isParticularSoftware = true;
                    // A particular software needs loaded MSW data with exactly one row for this
                    // code and MID.
                    mswDatabase = GetMsw(szSWPartNumber);
                    if (mswDatabase == null)
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                    // SingleOrDefault throws if two rows match both code and MID.
                    mswpar = mswDatabase.MswParameters.SingleOrDefault(p => p.ParameterCode == szParameterCode && p.MidNumber == bMid);

                    if (mswpar == null)
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                }

                Apci_EEPROMPassword eeprom = null;
                Apci_RamPassword ram = null;
                Apci_FlashPassword flash = null;

                // Without a DS1 part number (null or *ANY*) no password row is needed and every
                // password byte becomes 0.
                if (szDS1PartNumber != "*ANY*" && szDS1PartNumber != null)
                {
                    // Area 254 takes a flash row, 255 a RAM row, any other area an EEPROM row for
                    // that same area; a missing row fails the call.
                    switch (mswpar.AreaNumber)
                    {
                        case 254:
                            flash = Tea2DatabaseAll.DatabaseMetadata.FlashPasswords.SingleOrDefault(p => p.PartNumber == szDS1PartNumber);
                            if (flash == null)
                            {
                                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                            }
                            break;
                        case 255:
                            ram = Tea2DatabaseAll.DatabaseMetadata.RamPasswords.SingleOrDefault(p => p.PartNumber == szDS1PartNumber);
                            if (ram == null)
                            {
                                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                            }
                            break;
                        default:
                            eeprom = Tea2DatabaseAll.DatabaseMetadata.EEPROMPasswords.SingleOrDefault(p => p.PartNumber == szDS1PartNumber && p.AreaNumber == mswpar.AreaNumber);
                            if (eeprom == null)
                            {
                                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                            }
                            break;
                    }
                }
                // Stored bounds are raw values; formats 0, 2, 3 and 4 are scaled with the
                // parameter's factors, other formats keep them raw.
                double min = par.Min;
                double max = par.Max;
                if (par.Format == 0 || par.Format == 4 || par.Format == 2 || par.Format == 3)
                {
                    min = ScaleValue(par.Min, par.Invert, par.PreOffset, par.Resolution, par.Offset);
                    max = ScaleValue(par.Max, par.Invert, par.PreOffset, par.Resolution, par.Offset);
                }
                // The 90-byte buffer set here is replaced by GetBuffer at the end.
                ParStruc = new ParameterStruct
                {
                    bAreaNumber = mswpar.AreaNumber,
                    bBuffer = new byte[90],
                    bDataSize = par.DataSize,
                    bEditLevel = par.EditLevel,
                    bFormat = par.Format,
                    bLevel = par.Level,
                    bNumberOfDecimals = par.NumberOfDecimals,
                    bQuantityCode = par.QuantityCode,
                    bUnitCode = par.UnitCode,
                    dMax = max,
                    dMin = min,
                    nEnumCode = par.EnumCode,
                    nMask = par.Mask,
                    sXAxisNumberOfData = par.XAxisNumberOfData,
                    sYAxisNumberOfData = par.YAxisNumberOfData,
                    szMaxParameterCode = par.MaxParameterCode,
                    szMinParameterCode = par.MinParameterCode,
                    szXAxisParameterCode = par.XAxisParameterCode,
                    szYAxisParameterCode = par.YAxisParameterCode
                };

                // Fields gathered here feed both the checksum and the packed buffer.
                BufferElements props = new BufferElements();

                int address = mswpar.Address;
                // The three random fields get fixed values; they go into the checksum and are the
                // masks GetBuffer uses.
                props.lRandom1 = 120;
                props.lRandom2 = 111;
                props.uchRandom3 = 200;

                props.uchMIDNumber = mswpar.MidNumber;
                // Read password bytes come from an EEPROM or flash row, read/write bytes from an
                // EEPROM or RAM row; whichever row is absent contributes 0.
                props.uchPWReadHighByte = eeprom?.PWReadHighByte ?? flash?.PWReadHighByte ?? 0;
                // One byte per character of the code; positions past its end give 0, e.g. ABC
                // gives A, B, C, 0, 0, 0.
                props.szParameterCode0 = ParseParameterCodeChar(mswpar.ParameterCode, 0);
                props.szParameterCode1 = ParseParameterCodeChar(mswpar.ParameterCode, 1);
                props.szParameterCode2 = ParseParameterCodeChar(mswpar.ParameterCode, 2);
                props.szParameterCode3 = ParseParameterCodeChar(mswpar.ParameterCode, 3);
                props.szParameterCode4 = ParseParameterCodeChar(mswpar.ParameterCode, 4);
                props.szParameterCode5 = ParseParameterCodeChar(mswpar.ParameterCode, 5);
                props.uchInvert = par.Invert;
                props.uchPWReadWriteHighByte = eeprom?.PWReadWriteHighByte ?? ram?.PWReadWriteHighByte ?? 0;
                props.fPreOffset = par.PreOffset;
                props.lChecksumAddress = eeprom?.ChecksumAddress ?? 0;
                // First throws if the software data has no SwAdditionals rows.
                props.uchByteOrder = mswDatabase.SwAdditionals.First().ByteOrder;
                // The software part number fills nine bytes the same way; with *ANY* those bytes
                // hold the characters of *ANY* followed by zeros, and with null all nine are 0.
                props.szSWPartNumber0 = ParseParameterCodeChar(szSWPartNumber, 0);
                props.szSWPartNumber1 = ParseParameterCodeChar(szSWPartNumber, 1);
                props.szSWPartNumber2 = ParseParameterCodeChar(szSWPartNumber, 2);
                props.szSWPartNumber3 = ParseParameterCodeChar(szSWPartNumber, 3);
                props.szSWPartNumber4 = ParseParameterCodeChar(szSWPartNumber, 4);
                props.szSWPartNumber5 = ParseParameterCodeChar(szSWPartNumber, 5);
                props.szSWPartNumber6 = ParseParameterCodeChar(szSWPartNumber, 6);
                props.szSWPartNumber7 = ParseParameterCodeChar(szSWPartNumber, 7);
                props.szSWPartNumber8 = ParseParameterCodeChar(szSWPartNumber, 8);
                props.uchPWReadWriteLowByte = eeprom?.PWReadWriteLowByte ?? ram?.PWReadWriteLowByte ?? 0;
                props.lAddress = address;
                props.fResolution = par.Resolution;
                props.uchPWReadLowByte = eeprom?.PWReadLowByte ?? flash?.PWReadLowByte ?? 0;
                props.fOffset = par.Offset;
                props.uchSigned = par.Signed;
                // The checksum is computed before GetBuffer masks several fields, so it covers the
                // unmasked values.
                SetChecksum(ParStruc, ref props, isParticularSoftware);
                ParStruc.bBuffer = GetBuffer(props);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Sequential layout with Pack 4 for marshalling; holds two flag bytes filled by
        /// DBGetSWProperties.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public class SWPROPERTIESSTRUCT
        {
            public byte bSupportsSoftReset;
            public byte bDependsOnCSW;
        }

        /// <summary>
        /// XOR of struct fields and buffer fields, finished with one of two constants chosen by
        /// whether a particular software was given. Changing a field from 4 to 6 flips bit 1 of the
        /// result, since XOR works bit by bit; the order of the lines does not affect the value.
        /// </summary>
        private void SetChecksum(ParameterStruct ParStruc, ref BufferElements props, bool isParticularSoftware)
        {
            // Starts from 0 so earlier content of the field has no effect.
            props.lChecksum = 0;

            props.lChecksum ^= ParStruc.nMask;
            props.lChecksum ^= ParStruc.bFormat;
            props.lChecksum ^= ParStruc.bLevel;
            props.lChecksum ^= ParStruc.bDataSize;
            props.lChecksum ^= ParStruc.bEditLevel;
            props.lChecksum ^= ParStruc.sXAxisNumberOfData;
            props.lChecksum ^= ParStruc.sYAxisNumberOfData;
            props.lChecksum ^= ParStruc.bUnitCode;
            props.lChecksum ^= ParStruc.bQuantityCode;
            props.lChecksum ^= ParStruc.nEnumCode;
            props.lChecksum ^= ParStruc.bAreaNumber;
            props.lChecksum ^= props.uchMIDNumber;
            props.lChecksum ^= props.uchPWReadHighByte;
            props.lChecksum ^= props.lRandom1;
            props.lChecksum ^= props.uchPWReadWriteHighByte;
            props.lChecksum ^= props.lChecksumAddress;
            props.lChecksum ^= props.uchByteOrder;
            props.lChecksum ^= props.uchPWReadWriteLowByte;
            props.lChecksum ^= props.lAddress;
            props.lChecksum ^= props.lRandom2;
            props.lChecksum ^= props.uchPWReadLowByte;
            props.lChecksum ^= props.uchSigned;
            props.lChecksum ^= props.uchRandom3;
            props.lChecksum ^= props.uchInvert;
            props.lChecksum ^= ParStruc.bNumberOfDecimals;
            // Different constants make the same fields give different checksums for *ANY* and for
            // a named software.
            if (!isParticularSoftware)
            {
                props.lChecksum ^= 3453455;
            }
            else
            {
                props.lChecksum ^= 6453739;
            }
        }

        /// <summary>
        /// Masks selected fields, converts the structure to bytes, and XORs the first 60 bytes with
        /// a running key and the constant 57. The key starts at uchRandom3 and grows by 146 per
        /// byte, wrapping at 256: 200 gives 200, 90, 236, 126. Byte 59 is then overwritten with the
        /// start key, and bytes 60 to 89 stay zero.
        /// </summary>
        private byte[] GetBuffer(BufferElements props)
        {
            byte[] buffer = new byte[90];

            // The address and checksum address are masked with the random fields before
            // conversion.
            props.lAddress ^= props.lRandom2;
            props.lChecksumAddress ^= props.lRandom1;
            props.uchPWReadWriteLowByte ^= 123;
            // Each high byte is masked with its already masked low byte, so the low-byte line has
            // to stay before its high-byte line.
            props.uchPWReadWriteHighByte ^= props.uchPWReadWriteLowByte;
            props.uchPWReadLowByte ^= 56;
            props.uchPWReadHighByte ^= props.uchPWReadLowByte;

            // The byte form has to be at least 60 bytes long for the loop below.
            var _tmpBuffer = MarshalExtensions.StructToBytes(props);
            byte c = props.uchRandom3;
            byte t = props.uchRandom3;

            // t is a byte, so t += 146 wraps at 256 without overflow.
            for (int i = 0; i < 60; i++)
            {
                buffer[i] = (byte)(_tmpBuffer[i] ^ t);
                buffer[i] ^= 57;
                t += 146;
            }
            // Overwrites the last masked byte with the start key.
            buffer[59] = c;
            return buffer;
        }

        /// <summary>
        /// Builds the cursor list of parameter codes for a MID in a software, or of all codes with
        /// *ANY* in any case, with the MID not applied. It filters by level (0 = any) and group (0
        /// = any), sorts by code, and returns the first code with the count. It returns SUCCESS
        /// even when nothing matches, with nCount 0 and an empty output.
        /// </summary>
        public APCIDBReturnCodes DBGetFirstParameterCode(byte bMid, string szSWPartNumber, byte bParameterLevel, int nGroupCode, StringBuilder szParameterCode, ref int nCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                listItems_DBGetFirstParameterCode = new List<Apci_ParameterCode>();
                szParameterCode.Clear();
                var currentPars = new List<Apci_ParameterCode>();
                // A null software part number throws instead of returning a code.
                if (szSWPartNumber == null)
                {
                    throw new Exception("Not possible to do a MID-only search");
                }

                // Upper-casing accepts *any* as well as *ANY*.
                if (szSWPartNumber.ToUpper() != "*ANY*")
                {
                    var mswDatabase = GetMsw(szSWPartNumber);
                    if (mswDatabase == null)
                    {
                        return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                    }
                    foreach (var mswpar in mswDatabase.MswParameters)
                    {
                        if (mswpar.MidNumber == bMid)
                        {
                            var par = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.SingleOrDefault(p => p.ParameterCode == mswpar.ParameterCode);
                            if (par == null)
                            {
                                // One MSW parameter with no metadata row fails the whole call and
                                // leaves the cursor list empty.
                                return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                            }
                            currentPars.Add(par);
                        }
                    }
                }
                else
                {
                    // All parameter codes, regardless of MID.
                    currentPars = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.ToList();
                }

                foreach (var p in currentPars)
                {
                    // Level 0 means every level; any other value must equal the parameter's level
                    // exactly.
                    if (bParameterLevel == 0 || p.Level == bParameterLevel)
                    {
                        // A non-zero group keeps a parameter only if a parameter-group row links
                        // that group and that code.
                        if (nGroupCode == 0 || Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Any(x => x.GroupCode == nGroupCode && x.ParameterCode == p.ParameterCode))
                        {
                            listItems_DBGetFirstParameterCode.Add(p);
                        }
                    }
                }
                this.nIndex_DBGetFirstParameterCode = 0;

                // Sorting happens after filtering, so the cursor walks codes in code order.
                listItems_DBGetFirstParameterCode = this.listItems_DBGetFirstParameterCode.OrderBy(p => p.ParameterCode).ToList();
                nCount = listItems_DBGetFirstParameterCode.Count;
                if (nCount > 0)
                {
                    szParameterCode.Append(listItems_DBGetFirstParameterCode.First().ParameterCode);
                }

                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Returns SUCCESS with an empty output when neither tree has a caption; only an unknown
        /// part number fails.
        /// </summary>
        public APCIDBReturnCodes DBGetPartNumberCaption(string szSWPartNumber, StringBuilder sCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                sCaption.Clear();
                var part = Tea2DatabaseAll.DatabaseMetadata.PartnumberDict.Values.SingleOrDefault(p => p.PartNumber == szSWPartNumber);
                if (part == null)
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                string caption = this.Tea2DatabaseAll.CapCtree.Get("pn", part.CaptionId);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("pn", part.CaptionId);
                }
                // Appending a null caption adds nothing, so the output stays empty.
                sCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Cursor for the group pair; replaced on each DBGetFirstGroup call.
        /// </summary>
        int DBGetFirstGroup_Index;
        List<int> DBGetFirstGroup_Items;
        /// <summary>
        /// Lists group codes for a MID and software, de-duplicated and sorted, and returns the
        /// first with the count; an empty result returns WANTED_DATA_NOT_AVAILABLE with nGroupCode
        /// unchanged.
        /// </summary>
        public APCIDBReturnCodes DBGetFirstGroup(byte bMid, string szSWPartNumber, ref int nGroupCode, ref int nCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstGroup_Items = new List<int>();
                // *ANY* is matched here only in this exact case; any other value is treated as a
                // software part number.
                if (szSWPartNumber == "*ANY*")
                {
                    foreach (var productGroup in Tea2DatabaseAll.DatabaseMetadata.ProductGroupMidParameters)
                    {
                        if (productGroup.MidNumber == bMid)
                        {
                            var par = Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values.Single(p => p.ParameterCode == productGroup.ParameterCode);
                            var groups = Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == productGroup.ParameterCode).ToList();
                            // With *ANY*, groups of the parameter's max, min, X-axis and Y-axis
                            // parameters also count. Single above throws if the product-group
                            // table names a code that is not in the metadata.
                            groups.AddRange(Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == par.MaxParameterCode));
                            groups.AddRange(Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == par.MinParameterCode));
                            groups.AddRange(Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == par.XAxisParameterCode));
                            groups.AddRange(Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == par.YAxisParameterCode));
                            foreach (var group in groups)
                            {
                                if (!DBGetFirstGroup_Items.Contains(group.GroupCode))
                                {
                                    DBGetFirstGroup_Items.Add(group.GroupCode);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For a named software, every parameter in it counts, whatever its MID;
                    // unknown software gives an empty list.
                    var mswDatabase = GetMsw(szSWPartNumber);
                    if (mswDatabase != null)
                    {
                        foreach (var mswpar in mswDatabase.MswParameters)
                        {
                            var groups = Tea2DatabaseAll.DatabaseMetadata.ParameterGroups.Where(p => p.ParameterCode == mswpar.ParameterCode).ToList();
                            foreach (var group in groups)
                            {
                                if (!DBGetFirstGroup_Items.Contains(group.GroupCode))
                                {
                                    DBGetFirstGroup_Items.Add(group.GroupCode);
                                }
                            }
                        }
                    }
                }

                this.DBGetFirstGroup_Index = 0;
                // Sorted numerically after collection, so insertion order does not matter.
                DBGetFirstGroup_Items = this.DBGetFirstGroup_Items.OrderBy(p => p).ToList();
                nCount = DBGetFirstGroup_Items.Count();
                if (nCount > 0)
                {
                    nGroupCode = DBGetFirstGroup_Items.First();
                }
                else
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Past the end it sets nGroupCode to 0 and returns WANTED_DATA_NOT_AVAILABLE.
        /// </summary>
        public APCIDBReturnCodes DBGetNextGroup(ref int nGroupCode)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                this.DBGetFirstGroup_Index++;
                if (DBGetFirstGroup_Index >= DBGetFirstGroup_Items.Count)
                {
                    nGroupCode = 0;
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                nGroupCode = DBGetFirstGroup_Items[DBGetFirstGroup_Index];
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Group captions use the grp tag with the usual English fallback.
        /// </summary>
        public APCIDBReturnCodes DBGetGroupCaption(int nGroupCode, StringBuilder szCaption)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                szCaption.Clear();
                string caption = this.Tea2DatabaseAll.CapCtree.Get("grp", nGroupCode);
                if (string.IsNullOrEmpty(caption) && this.Tea2DatabaseAll.EnglishCapCtree != null)
                {
                    caption = this.Tea2DatabaseAll.EnglishCapCtree.Get("grp", nGroupCode);
                }
                if (string.IsNullOrEmpty(caption))
                {
                    return APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                szCaption.Append(caption);
                return APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Returns the character at index as a byte, or 0 for a null or empty string or an index
        /// past its end.
        /// </summary>
        private static byte ParseParameterCodeChar(string s, int index)
        {
            if (string.IsNullOrEmpty(s))
            {
                return 0;
            }
            if (index >= s.Length)
            {
                return 0;
            }
            return (byte)s[index];
        }

        /// <summary>
        /// Computes (value + preOffset) * resolution + offset, then takes the reciprocal when
        /// invert is 1 and the result is not treated as zero. Value 10 with preOffset 0, resolution
        /// 0.5, offset 0 and invert 1 gives 5, then 0.2. A zero result stays as it is instead of
        /// being divided, and invert values other than 1 leave the result unscaled by the
        /// reciprocal.
        /// </summary>
        private static double ScaleValue(double value, byte invert, float preOffset, float resolution, float offset)
        {
            double scaled = (value + preOffset) * resolution + offset;
            if (invert == 1 && !EqualityUtil.IsRegardedAsZero(scaled))
            {
                scaled = 1 / scaled;
            }
            return scaled;
        }

        /// <summary>
        /// Cursor for the quantity pair; replaced on each DBGetFirstQuantityCode call.
        /// </summary>
        int DBGetFirstQuantityCode_index = 0;
        List<byte> DBGetFirstQuantityCode_items;
        /// <summary>
        /// Lists all quantity codes in metadata order and returns the first; the result is the
        /// return code cast to a byte, and on an empty list lCount and quantityCode keep the
        /// caller's values.
        /// </summary>
        public byte DBGetFirstQuantityCode(ref byte quantityCode, ref int lCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstQuantityCode_items = this.Tea2DatabaseAll.DatabaseMetadata.Quantitys.Select(p => p.QuantityCode).ToList();
                DBGetFirstQuantityCode_index = 0;
                if (DBGetFirstQuantityCode_items.Count == 0)
                {
                    return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                lCount = DBGetFirstQuantityCode_items.Count();
                quantityCode = DBGetFirstQuantityCode_items[DBGetFirstQuantityCode_index];
                return (byte)APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Past the end it returns WANTED_DATA_NOT_AVAILABLE and leaves quantityCode unchanged.
        /// </summary>
        public byte DBGetNextQuantityCode(ref byte quantityCode)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstQuantityCode_index++;
                if (DBGetFirstQuantityCode_index >= DBGetFirstQuantityCode_items.Count())
                {
                    return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                quantityCode = DBGetFirstQuantityCode_items[DBGetFirstQuantityCode_index];
                return (byte)APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Cursor for the MID pair; replaced on each DBGetFirstMID call.
        /// </summary>
        int DBGetFirstMid_index = 0;
        List<byte> DBGetFirstMid_items;
        /// <summary>
        /// Lists the MIDs for the product plus those for product id 0, sorted and without repeats:
        /// product 3 with rows (3, 16), (0, 16) and (0, 2) gives 2 and 16.
        /// </summary>
        public byte DBGetFirstMID(int nProductId, ref byte bMID, ref int nCount)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstMid_items = this.Tea2DatabaseAll.DatabaseMetadata.ProductGroupMids.Where(p => p.ProductId == nProductId || p.ProductId == 0).OrderBy(p => p.MidNumber).Select(p => p.MidNumber).Distinct().ToList();
                DBGetFirstMid_index = 0;
                nCount = DBGetFirstMid_items.Count();
                if (DBGetFirstMid_items.Count() == 0)
                {
                    bMID = 0;
                    nCount = 0;
                    return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bMID = DBGetFirstMid_items.First();
                return (byte)APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Past the end it sets bMID to 0 and returns WANTED_DATA_NOT_AVAILABLE.
        /// </summary>
        public byte DBGetNextMID(ref byte bMID)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                DBGetFirstMid_index++;
                if (DBGetFirstMid_index >= DBGetFirstMid_items.Count())
                {
                    bMID = 0;
                    return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bMID = DBGetFirstMid_items[DBGetFirstMid_index];
                return (byte)APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Reads the type of a part number; SingleOrDefault throws if two rows share the part
        /// number, and an unknown one leaves bType unchanged.
        /// </summary>
        public byte DBGetPartNumberType(string szPartNumber, ref byte bType)
        {
            using (var readLock = TEACoreContext.PatchLocker.WaitUntilOkayToRead(TEACoreContext.MyKeyName))
            {
                var pn = this.Tea2DatabaseAll.DatabaseMetadata.PartnumberDict.Values.SingleOrDefault(p => p.PartNumber == szPartNumber);
                if (pn == null)
                {
                    return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
                }
                bType = pn.Type;
                return (byte)APCIDBReturnCodes.SUCCESS;
            }
        }

        /// <summary>
        /// Reads the flags of a software part number from Tea2DatabaseAll.DatabaseMsw rather than
        /// from the per-part-number MswDatabases cache, and takes no lock.
        /// </summary>
        public byte DBGetSWProperties(string szSWPartNumber, out SWPROPERTIESSTRUCT SWPropertiesStruc)
        {
            SWPropertiesStruc = new SWPROPERTIESSTRUCT();

            var item = Tea2DatabaseAll.DatabaseMsw.SwAdditionals.Where(p => p.PartNumber == szSWPartNumber).FirstOrDefault();
            if (item == null)
            {
                return (byte)APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE;
            }

            // Bit 0 gives 0 or 1, while bit 1 gives 0 or 2 as it is not shifted down, so Flags 3
            // yields 1 and 2.
            SWPropertiesStruc.bSupportsSoftReset = (byte)(item.Flags & 0x01);
            SWPropertiesStruc.bDependsOnCSW = (byte)(item.Flags & 0x02);

            return (byte)APCIDBReturnCodes.SUCCESS;
        }
    }
}
