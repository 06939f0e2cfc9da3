using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Data.Json;
using Torronix.ApciPlus.Data.Licensing;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Shared;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Exceptions;

namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Datasource implementation for TEA2Plus (loads from binary 4.x database if not updated otherwise).
    /// </summary>
    public partial class Tea2PlusData : IParameterMetadataSource, IDataSource, IDisposable, IWantCaptions, IParameterBindingSource, IParameterDataSource, IParameterPresentationSource, ILanguageData, IDtcDataSource, IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource, IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource, IT3DataSource, IAuthorizedUsageGroupSource
    {
        /// <summary>
        /// Generates a database from filters Where the database can be of type Db7 or it can be of type Xml.
        /// </summary>
        /// <param name="relayer">Implement to show progress in your application. Can be set to null.</param>
        /// <param name="db7Path">The path to the db7 file that should be saved</param>
        /// <param name="isPrv">True is you want to include Prv tagged units</param>
        /// <param name="isOtd">True is you want to include Otd tagged units</param>
        /// <param name="isDtr">True is you want to include Dtr tagged units</param>
        /// <param name="isRmi">True is you want to include Rmi tagged units</param>
        /// <param name="contexts">List of contexts that you want to include in the database</param>
        /// <param name="languages">List of languages that you want to include in the database</param>
        /// <param name="nodes">List of nodes that you want to include in the database</param>
        /// <param name="releaseId">A Release Id that shows what released version this database relates to</param>
        /// <param name="databaseType">The type of the database (Aftermarket for upper-limit when an entire database is built and remote for
        /// small, vehicle patches or temporal for development filters.</param>
        /// <param name="dbKey">The name of the instance. If omitted, the TEACoreContext will default to the value "Default"</param>
        /// <param name="isTorronix">then both MswIsTorronix and MswIsNonTorronix reports isTorronix = true, default false</param>
        /// <param name="isUd">Then both MswIsTorronix and MswIsNonTorronix reports isUd = true, default false</param>
        /// <returns>Returns information about what the generated database contains in UpdateInformation </returns>
        public static UpdateInformation GetNewDatasourceFromFilters(IApciUpdateRelayer relayer, string db7Path,
            bool isPrv, bool isOtd, bool isDtr, bool isRmi, List<string> contexts, List<string> languages,
            List<string> nodes, string releaseId, DatabaseType databaseType, string dbKey = "Default", bool isTorronix = false, bool isUd = false,
            bool includeDtcImplementationInfo = true)
        {
            // The write lock is held until the database is packed, so every reader of this key
            // waits for the whole build.
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(dbKey))
            {
                // The instance is reset first so nothing from a database opened earlier under this
                // key stays in the context that is filled below.
                TEACoreContextClass.ResetInstance(dbKey);
                var teacoreContext = GetTEACoreContext(dbKey);
                teacoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
                teacoreContext.Relayer = relayer;
                teacoreContext.Db7Path = db7Path;
                teacoreContext.DbOpenType = DbOpenType.Patch;
                teacoreContext.ReleaseId = releaseId;
                teacoreContext.DatabaseType = databaseType;
                // The ctree files sit next to the parameter and partnumber bins of the new db7
                // path.
                teacoreContext.ParameterCTree = new ParameterCTree(Db7FileSubPaths.GetPathToParameterBin(db7Path) + ".ctree", teacoreContext._sc);
                teacoreContext.PartnumberCTree = new PartnumberCTree(Db7FileSubPaths.GetPathToPartnumberBin(db7Path) + ".ctree", teacoreContext._sc, teacoreContext);
                    // This keeps an existing data context and creates one only when none is set.
                    teacoreContext.Tea2ApciDataContext ??= new Tea2ApciDataContext();

                // An old cache folder is removed so its files cannot mix with the ones the build
                // writes before packing.
                string cachePath = db7Path + ".cache";
                if (Directory.Exists(cachePath))
                {
                    Directory.Delete(cachePath, true);
                }

                // The filter flags and the context, language and node lists decide what the empty
                // database is patched with.
                teacoreContext.PatchEmptyDatabase(isPrv, isOtd, isDtr, isRmi, contexts, languages, nodes, isTorronix, isUd);
                // Packing turns what the patch wrote into the .db7 file, so it has to come after
                // the patch.
                JsonAux.PackDb7(db7Path);
                // Last() throws if the build recorded no update info.
                return new UpdateInformation(teacoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Last());
            }
        }

        /// <summary>
        /// Patch will remove (shrink) the current database, patch will only keep parameters and failure
        /// components which exist in the current database.
        /// Patches requires a lot of memory and shouldn't be done when a vehicle is connected.
        /// Uses DatabaseType.Aftermarket.
        /// </summary>
        /// <param name="relayer">Implement to show progress in your application. Can be set to null.</param>
        /// <param name="db7Path">The path to the folder where the 4.x version of the database are stored as .bin/.idx files. </param>
        /// <param name="dbKey">The name of the instance. If omitted, the TEACoreContext will default to the value "Default"</param>
        /// <returns>Returns information about what the patched database contains in UpdateInformation </returns>
        public static UpdateInformation PatchDatasource(IApciUpdateRelayer relayer, string db7Path, string dbKey = "Default")
        {
            // The write lock for this key is taken here and again inside the overload it calls.
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(dbKey))
            {
                return PatchDatasource(relayer, db7Path, "", DatabaseType.Aftermarket, dbKey);
            }
        }

        /// <summary>
        /// Patch will remove (shrink) the current database, patch will only keep parameters and failure
        /// components which exist in the current database.
        /// Patches requires a lot of memory and shouldn't be done when a vehicle is connected.
        /// </summary>
        /// <param name="relayer">Implement to show progress in your application. Can be set to null.</param>
        /// <param name="db7Path">The path to the folder where the 4.x version of the database are stored as .bin/.idx files. </param>
        /// <param name="releaseId">A Release Id that shows what released version this database relates to</param>
        /// <param name="databaseType">The type of the database (Aftermarket for upper-limit when an entire database is built and remote for
        /// small, vehicle patches or temporal for development filters.</param>
        /// <param name="dbKey">The name of the instance. If omitted, the TEACoreContext will default to the value "Default"</param>
        /// <returns>Returns information about what the database contains in UpdateInformation </returns>
        public static UpdateInformation PatchDatasource(IApciUpdateRelayer relayer, string db7Path,
                                                        string releaseId, DatabaseType databaseType,
                                                        string dbKey = "Default")
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(dbKey))
            {
                // Same reset-and-fill sequence as the filter build, but here it starts from an
                // existing db7.
                TEACoreContextClass.ResetInstance(dbKey);
                var teacoreContext = GetTEACoreContext(dbKey);
                teacoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
                teacoreContext.Relayer = relayer;
                teacoreContext.Db7Path = db7Path;
                teacoreContext.DbOpenType = DbOpenType.Patch;
                teacoreContext.ReleaseId = releaseId;
                teacoreContext.DatabaseType = databaseType;
                // The db7 is unpacked into its cache folder only when that folder is missing; an
                // existing cache is used as it stands.
                if(!Directory.Exists(db7Path+".cache"))
                    InstallDb7(db7Path, "Default", false);
                teacoreContext.CachedDatabaseAll = new DatabaseAll(teacoreContext);
                // The main software dictionary starts empty, so the patch refills it with the msws
                // it keeps.
                teacoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict = new ConcurrentDictionary<string, MainSoftware>();

                teacoreContext.CompressedMsws = new Dictionary<string, byte[]>();

                // A null password asks the context for the key it already holds.
                var cryptoMetadata = new SymmetricCrypto(teacoreContext.GetEncryptionKey(null));
                try
                {
                    byte[] encryptedMetadataBarr = File.ReadAllBytes(Db7FileSubPaths.GetPathToMetadataBinFile(db7Path));
                    byte[] compressedMetadataBarr = cryptoMetadata.Decrypt(encryptedMetadataBarr);

                    // The metadata file is decrypted first and then decompressed; a wrong key
                    // fails at one of these steps.
                    teacoreContext.CachedDatabaseAll.DatabaseMetadata = JsonUtil.DecompressAndDeserializeJson<DatabaseMetadata>(compressedMetadataBarr, new DatabaseMetadataJsonContext());
                    teacoreContext.Tea2PlusData.OpenTea2Data(dbKey);
                    if (teacoreContext.DbOpenType == DbOpenType.Patch)
                    {
                        // DbOpenType was set to Patch above, so the ctrees are always cleared on
                        // this path.
                        teacoreContext.ParameterCTree = null;
                        teacoreContext.PartnumberCTree = null;

                    }
                    else
                    {
                        teacoreContext.ParameterCTree = new ParameterCTree(Db7FileSubPaths.GetPathToParameterBin(db7Path) + ".ctree", teacoreContext._sc);

                        teacoreContext.PartnumberCTree = new PartnumberCTree(Db7FileSubPaths.GetPathToPartnumberBin(db7Path) + ".ctree", teacoreContext._sc, teacoreContext);


                    }
                }
                catch (Exception ex)
                {
                    // Any failure in reading, decrypting or opening the data is reported as a
                    // wrong password, with the real exception text kept in the message and in the
                    // cloud log.
                    TeaCoreLogger.CloudLog.Log("Error prior to Wrong password:");
                    TeaCoreLogger.CloudLog.Log(ex.ToString());
                    throw log.Error(new DatabaseException(teacoreContext.Db7Path,
                        "Wrong password, ExceptionMessage = " + ex.Message + ", inner exception = " + ex.InnerException +
                        "\n\nStackTrace = " + ex.StackTrace));

                }

                // The patch runs only after metadata and data have loaded without error.
                teacoreContext.PatchEmptyDatabase();
                JsonAux.PackDb7(db7Path);

                return new UpdateInformation(teacoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Last());
            }
        }


        /// <summary>
        /// Generates a new starting file that can be updated with the information stored in barr. (Used primarily in TeaUpTool.exe)
        /// </summary>
        /// <param name="barr">ZipArchive that has been extracted from the file that should be the basis for the new database</param>
        /// <param name="db7Path">The path where the new database starting file will be placed</param>
        /// <returns>Returns information about what update was last done and who the database was generated for in an UpdateInformation</returns>
        public static UpdateInformation GetNewDatasourceFromBarr(Byte[] barr, String db7Path)
        {
            // Every failure is caught and logged here, so callers get null, not an exception.
            try
            {
                // This build always uses the "Default" instance.
                string dbKey = "Default";
                using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(dbKey))
                {
                    TEACoreContextClass.ResetInstance(dbKey);
                    var teacoreContext = GetTEACoreContext(dbKey);
                    teacoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
                    teacoreContext.Relayer = null;
                    teacoreContext.Db7Path = db7Path;
                    // Unlike the other builds, this one opens as Db7, not Patch.
                    teacoreContext.DbOpenType = DbOpenType.Db7;
                    teacoreContext.ReleaseId = "";
                    teacoreContext.DatabaseType = DatabaseType.Aftermarket;
                    teacoreContext.ParameterCTree = new ParameterCTree(Db7FileSubPaths.GetPathToParameterBin(db7Path) + ".ctree", teacoreContext._sc);
                    teacoreContext.PartnumberCTree = new PartnumberCTree(Db7FileSubPaths.GetPathToPartnumberBin(db7Path) + ".ctree", teacoreContext._sc, teacoreContext);
                    // The key is fetched for its effect on the context; the return value is not
                    // used.
                    teacoreContext.GetEncryptionKey(null);

                    // An old cache folder is removed so only the content of barr ends up in the
                    // new database.
                    string cachePath = db7Path + ".cache";
                    if (Directory.Exists(cachePath))
                        Directory.Delete(cachePath, true);

                    // Languages are set up before the patch reads barr.
                    teacoreContext.SetupLanguages();
                    // The whole update comes from barr; no relayer is passed, so no progress is
                    // reported.
                    teacoreContext.PatchDatabase(null, 0, 0, barr);
                    JsonAux.PackDb7(db7Path);

                    return new UpdateInformation(teacoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Last());
                }
            }
            catch (Exception ex)
            {
                TeaCoreLogger.CloudLog.Log("GetNewDatasourceFromBarr, error!\n" + ex.ToString());
            }
            // Reached only after an exception has been logged.
            return null;
        }

        /// <summary>
        /// Change the password on a given db7
        ///   If the wrong password is used to encrypt the database it will be unreadable and the database can only be deleted.
        ///   This function can be used to fix that issue without access to the original database.
        ///   All information in the database is read, new database written to output path using the new password.
        ///   The last update status is still preserved.
        ///   If the destination .cache folder exists it will be deleted.
        /// </summary>
        /// <param name="db7PathSource">Path to the existing .db7 file that will be used to load information from.</param>
        /// <param name="db7PathDestination">Path to where the new .db7 file will be stored. If a file or cache folder already exist they will be deleted.</param>
        /// <param name="sourcePassword">Password used to encrypt the .db7 currently.  Can be insignificant if the current decryption is wrong.</param>
        /// <param name="destinationPassword">The new password that will be used to create the .db7 with.  Same rules as Vida for password strength are expected by this function.</param>
        public static void ChangePassword(string db7PathSource, string db7PathDestination, string sourcePassword, string destinationPassword)
        {
            // Temporary database key, using any string to make it possible to have another instance for the temporary database
            string dbKey = "Dummy";

            // A separate key lets this copy run beside the database opened under "Default".
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(dbKey))
            {
                TEACoreContextClass.ResetInstance(dbKey);
                var teacoreContext = GetTEACoreContext(dbKey);
                teacoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
                teacoreContext.Relayer = null;
                teacoreContext.Db7Path = db7PathSource;
                teacoreContext.DbOpenType = DbOpenType.Patch;
                teacoreContext.ReleaseId = "";
                teacoreContext.DatabaseType = DatabaseType.Aftermarket;
                // The source password is stored before any key is fetched, so
                // GetEncryptionKey(null) below returns the key for the source file.
                SetRandomStringForBackend(sourcePassword, "Default");

                // The source has to be unpacked into its cache folder, because the Msw and Cap
                // files are later read from there.
                if (!Directory.Exists(db7PathSource + ".cache"))
                {
                    InstallDb7(db7PathSource, "Default", false);
                }
                // Any old destination cache or file is removed so the copy holds only re-encrypted
                // data.
                if (Directory.Exists(db7PathDestination + ".cache"))
                {
                    Directory.Delete(db7PathDestination + ".cache", true);
                }
                if (File.Exists(db7PathDestination))
                {
                    File.Delete(db7PathDestination);
                }
                teacoreContext.CachedDatabaseAll = new DatabaseAll(teacoreContext);
                teacoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict = new ConcurrentDictionary<string, MainSoftware>();
                teacoreContext.CompressedMsws = new Dictionary<string, byte[]>();
                // Two ciphers are needed: one with the source key for reading and one with the new
                // password for writing.
                var sourceCryptoMetadata = new SymmetricCrypto(teacoreContext.GetEncryptionKey(null));
                var destinationCryptoMetadata = new SymmetricCrypto(teacoreContext.GetEncryptionKey(destinationPassword));
                byte[] destinationEncryptedMetadataBarr;
                try
                {
                    byte[] sourceEncryptedMetadataBarr = File.ReadAllBytes(Db7FileSubPaths.GetPathToMetadataBinFile(db7PathSource));
                    // If the source password is wrong, decryption or deserialization fails here
                    // and is reported as a wrong password.
                    byte[] sourceCompressedMetadataBarr = sourceCryptoMetadata.Decrypt(sourceEncryptedMetadataBarr);
                    teacoreContext.CachedDatabaseAll.DatabaseMetadata = JsonUtil.DecompressAndDeserializeJson<DatabaseMetadata>(sourceCompressedMetadataBarr, new DatabaseMetadataJsonContext());


                    // DbOpenType is Patch on this path, so the ctrees are always cleared.
                    if (teacoreContext.DbOpenType == DbOpenType.Patch)
                    {
                        teacoreContext.ParameterCTree = null;
                        teacoreContext.PartnumberCTree = null;
                    }
                }
                catch (Exception ex)
                {
                    TeaCoreLogger.CloudLog.Log("Error prior to Wrong password:");
                    TeaCoreLogger.CloudLog.Log(ex.ToString());
                    throw log.Error(new DatabaseException(teacoreContext.Db7Path,
                        "Wrong password, ExceptionMessage = " + ex.Message + ", inner exception = " + ex.InnerException +
                        "\n\nStackTrace = " + ex.StackTrace));

                }
                TeaCoreLogger.CloudLog.Log("SaveMetadataBin, start");
                System.Threading.Thread.Sleep(100);
                // At this point we have loaded the source db7
                //    We need to save it to destination with the new encryption
                BlobDict blobDictMetadata = null;
                // The data definitions are changed under this lock, so no other thread sees a
                // parameter while its definition is being stripped.
                using (Parameter.DataDefinitionLock.EnterScope())
                {
                    // This first save still holds every data definition and goes to the main
                    // metadata file.
                    byte[] compressedMetadataBarr = JsonUtil.SerializeAndCompress(teacoreContext.CachedDatabaseAll.DatabaseMetadata, new DatabaseMetadataJsonContext());
                    System.Threading.Thread.Sleep(100);

                    destinationEncryptedMetadataBarr = destinationCryptoMetadata.Encrypt(compressedMetadataBarr);

                    // The folders have to exist before the metadata and the Msw and Cap copies are
                    // written into them.
                    Directory.CreateDirectory(db7PathDestination + ".cache");
                    Directory.CreateDirectory(db7PathDestination + ".cache\\Cap");
                    Directory.CreateDirectory(db7PathDestination + ".cache\\Msw");

                    // The file is written to a .temp file first, and SwapFiles puts it in place,
                    // so a failed write does not leave a half-written target.
                    File.WriteAllBytes(Db7FileSubPaths.GetPathToMetadataBinFile(db7PathDestination) + ".temp", destinationEncryptedMetadataBarr);
                    teacoreContext.SwapFiles(Db7FileSubPaths.GetPathToMetadataBinFile(db7PathDestination));

                    // Saving parameter specific info
                    if (File.Exists(Db7FileSubPaths.GetPathToParameterBin(db7PathDestination) + ".bin"))
                    {
                        File.Delete(Db7FileSubPaths.GetPathToParameterBin(db7PathDestination) + ".bin");
                    }

                    if (File.Exists(Db7FileSubPaths.GetPathToParameterBin(db7PathDestination) + ".idx"))
                    {
                        File.Delete(Db7FileSubPaths.GetPathToParameterBin(db7PathDestination) + ".idx");
                    }
                    // Each parameter definition is stored under its parameter code in this blob
                    // store at the destination.
                    blobDictMetadata = new BlobDict(Db7FileSubPaths.GetPathToParameterBin(db7PathDestination), 10000000u);


                    teacoreContext.ParameterCTree = null; // Remove ctree
                    teacoreContext.PartnumberCTree = null;
                    // All parameters are written in one bulk scope instead of one write at a time.
                    using (blobDictMetadata.Bulk())
                    {
                        foreach (var parameter in teacoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict.Values)
                        {
                            // Each definition is encrypted with the new key on its own, so it can
                            // be read without loading the whole metadata.
                            byte[] dataDefinitionBarr = Encoding.UTF8.GetBytes(parameter.DataDefinition);
                            byte[] compressedDefinitionBarr = destinationCryptoMetadata.Encrypt(dataDefinitionBarr);
                            blobDictMetadata.Set(parameter.ParameterCode, compressedDefinitionBarr);
                            // The definition is cleared in memory after it is stored, so the
                            // second serialization below leaves it out.
                            parameter.DataDefinition = null;
                        }
                    }
                    // The flag is saved with the metadata so a reader knows the definitions are
                    // kept in the separate parameter store.
                    teacoreContext.CachedDatabaseAll.DatabaseMetadata.HasSavedWithSplitParameterDefinitions = true;
                    System.Threading.Thread.Sleep(100);

                    System.Threading.Thread.Sleep(100);
                    // This second save has no data definitions and goes to the Par metadata file,
                    // not to the main one.
                    compressedMetadataBarr = JsonUtil.SerializeAndCompress(teacoreContext.CachedDatabaseAll.DatabaseMetadata, new DatabaseMetadataJsonContext());

                    destinationEncryptedMetadataBarr = destinationCryptoMetadata.Encrypt(compressedMetadataBarr);

                }
                // Same temp-then-swap write as for the main metadata file.
                File.WriteAllBytes(Db7FileSubPaths.GetPathToMetadataBinParFile(db7PathDestination) + ".temp", destinationEncryptedMetadataBarr);
                teacoreContext.SwapFiles(Db7FileSubPaths.GetPathToMetadataBinParFile(db7PathDestination));



                TeaCoreLogger.CloudLog.Log("SaveMetadataBin, done");

                // MSW files

                foreach (string file in Directory.EnumerateFiles(db7PathSource + ".cache\\Msw"))
                {
                    // Each Msw file is decrypted with the source key and encrypted with the new
                    // one; a file the source key cannot decrypt stops the copy with an exception.
                    byte[] encrypted = File.ReadAllBytes(file);
                    byte[] decrypted = sourceCryptoMetadata.Decrypt(encrypted);
                    byte[] reencrypted = destinationCryptoMetadata.Encrypt(decrypted);

                    string fName = Path.GetFileName(file);
                    File.WriteAllBytes(db7PathDestination + ".cache\\Msw\\" + fName, reencrypted);
                }
                // Node files
                foreach (string file in Directory.EnumerateFiles(db7PathSource + ".cache\\Cap"))
                {
                    string fName = Path.GetFileName(file);
                    // Names that contain ".ctree" anywhere are skipped and not copied into the
                    // destination.
                    if (!fName.Contains(".ctree")) // Copy all except ctree files

                    {

                        byte[] encrypted = File.ReadAllBytes(file);
                        byte[] decrypted = sourceCryptoMetadata.Decrypt(encrypted);
                        byte[] reencrypted = destinationCryptoMetadata.Encrypt(decrypted);
                        File.WriteAllBytes(db7PathDestination + ".cache\\Cap\\" + fName, reencrypted);
                    }
                }
                // The destination is packed only after all metadata, Msw and Cap files are
                // written.
                JsonAux.PackDb7(db7PathDestination);
            }

        }

        /// <summary>
        /// Looks up the id corresponding to an msw partnumber.
        /// This function is used to speed up lookups based on MswId instead of using the MswData.
        /// </summary>
        /// <param name="mswValue">MSW Value</param>
        /// <returns>Id that corresponds to the msw.</returns>
        internal int LookupMswId(string mswValue)
        {
            TeaCoreLogger.CloudLog.Log("TEA2PlusData.LookupMswID");
            // The lookup is done without taking the patch lock.
            return cacheContext.LookupMswId(mswValue);
        }

        /// <summary>
        /// Nothing to release anymore, but interface claims to need it...
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Describes what the TEA data contains. (Should be sent to settings / version log for traceability)
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            return "APCI+ database";
        }

        /// <summary>
        /// Returns a dictionary of "security level data" for each node/module in the requested msws. Used for _Security source.
        /// </summary><remarks>
        /// Partnumber is provided (without leading MO_) in format "PartNumber" or "PartNumber_[]_BuildId"
        /// </remarks>
        /// <param name="msws">Msws to include data for</param>
        public IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log("GetSecurityData.Msws(" + String.Join(",", msws.ToArray()) + ")");

                List<INode> nodes = new List<INode>();

                foreach (string msw in msws)
                {
                    string tempMsw = msw;
                    string componentPartNr = "";

                    // "PN_[]_BID" gives msw "PN" and build id "BID". A name with no separator, or
                    // with more than one, is used whole as the msw.
                    var split = msw.Split(new string[] { "_[]_" }, StringSplitOptions.None);
                    if (split.Length == 2)
                    {
                        tempMsw = split[0];
                        componentPartNr = split[1];
                    }

                    // The node name and other constructor values are fixed; only the msw and the
                    // build components come from the input.
                    var newNode = new Tea2PlusNode(tempMsw, new NodeName(1, 1), 1, "12345678");

                    // Build components are added only when a build id was given.
                    if (!string.IsNullOrEmpty(componentPartNr))
                    {
                        // The build id is padded with NUL to 64 characters; a longer id is kept at
                        // full length.
                        string tempBuildId = componentPartNr.PadRight(64, '\0');
                        var build_components = new List<byte>();
                        // The byte list holds, in order, the bytes 2 and 5, then the ASCII msw,
                        // "P01" and the padded build id, which is read back by BuildComponents
                        // from index 0.
                        build_components.Add(2);
                        build_components.Add(5);
                        build_components.AddRange(Encoding.ASCII.GetBytes(tempMsw));
                        build_components.AddRange(Encoding.ASCII.GetBytes("P01"));
                        build_components.AddRange(Encoding.ASCII.GetBytes(tempBuildId));
                        int idx = 0;
                        var temp = new List<ModuleType> { ModuleType.MSW };
                        newNode.identification.BuildComponents = new BuildComponents(build_components.ToArray(), ref idx, temp.ToArray());
                    }
                    nodes.Add(newNode);
                }
                // The lock for this key is taken again inside the node overload.
                return GetSecurityData(nodes);
            }
        }
        /// <summary>
        /// Returns a dictionary of "security level data" for each node/module in the given list of nodes. Used for _Security-source.
        /// (this is the older version, mainly used by the APCI's for flashing,
        /// the other overload (with msws) is synchronized with the wait-locks)
        /// </summary>
        /// <param name="nodes">List of nodes we want security data for</param>
        public IDictionary<string, LevelSecurityData> GetSecurityData(List<INode> nodes)
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var msws = new List<string>();

                // Each node is cast to Tea2PlusNode; any other INode implementation throws
                // InvalidCastException.
                foreach (Tea2PlusNode node in nodes)
                {
                    string tempMsw = node.MswPartnumber;
                    string build_id = "";


                    // Nodes with no msw partnumber are left out of the logged list but are still
                    // passed on below.
                    if (!string.IsNullOrEmpty(tempMsw))
                    {
                        if (node.identification.BuildComponents != null)
                        {
                            // If several components match the msw, the last match sets the build
                            // id.
                            foreach (BuildComponent trustflexComponent in node.identification.BuildComponents)
                            {
                                if (trustflexComponent.PartNumber == tempMsw)
                                    build_id = trustflexComponent.BuildId.Trim();
                            }
                        }

                        // Example: msw "PN" with build id "BID" is logged as "PN_[]_BID", the same
                        // format the msw overload accepts.
                        if (string.IsNullOrEmpty(build_id))
                            msws.Add(tempMsw);
                        else
                            msws.Add(tempMsw + "_[]_" + build_id);
                    }
                }
                TeaCoreLogger.CloudLog.Log("GetSecurityData.Nodes(" + String.Join(",", msws) + ")");
                // The msw list is used only for the log line; the lookup gets the node list.
                return cacheContext.GetSecurityData(nodes);
            }
        }

        /// <summary>
        /// Returns a list of MswInfo for each supported msw in the msw database.
        /// </summary>
        /// <param name="partNumbers">Only msws in this list will be included in the returned list.</param>
        public List<MswInfo> GetMsws(List<string> partNumbers)
        {
            var temp = new List<MswInfo>();

            // Only msws that appear in partNumbers are returned; partnumbers that are not in the
            // database are skipped. No patch lock is taken.
            foreach (var web in TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict
                .Where(x => partNumbers.Any(y => y == x.Key)))
            {
                // The counts are the sizes of the msw's parameter, failure component and routine
                // lists.
                var info = new MswInfo(web.Value.PartNumberValue, web.Value.PartNumber.DefaultCaption,
                    web.Value.MswToParameters.Count, web.Value.MswToFailureComponents.Count, web.Value.MswToRoutines.Count);
                temp.Add(info);
            }

            return temp;
        }

        /// <summary>
        /// Generates a Design Environment License if for the rights to detect vehicles in the Design Environment.
        /// </summary>
        /// <param name="fileName"> The fileName that the file will be save under. This file should not be placed user visible, but the end of the path can be censored to fit that.</param>
        /// <param name="userName">The same username as the user have to the machine</param>
        /// <param name="comment">If a specific comment should be attached to the license</param>
        /// <param name="creationTime">The exact time that the file will be created</param>
        /// <param name="expirationTime">When the file should be considered expired</param>
        /// <returns>Returns true if the file was created OK</returns>
        internal bool GenerateDesignLicense(string fileName, string userName, string comment, DateTime creationTime, DateTime expirationTime)
        {
            try
            {
                // The license maker (device id and signed license file) is not part of this build:
                // no license is made, so the request is refused.
                return false;
            }
            catch (Exception)
            {
                // Any failure, such as an unwritable path, returns false and drops the exception.
                return false;
            }
        }

        /// <summary>
        /// Method for checking if the Db7 is in RMI patched mode
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsRmi()
        {
            // Only the first status entry is checked; flag 2 means RMI. First() throws when the
            // list is empty.
            return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags == 2;

        }

        /// <summary>
        /// Method for checking if the Db7 is in PRV mode.
        /// </summary>
        /// <returns>true or false</returns>
        /// <remarks>PRV - Pre-Release Verification databases are built from the same
        /// data as the Master database. However, in this case PRV Database is populated only with Cap and Msw parameters,
        /// which have Pre-Release Verification properties. Thus, a Client loading a PRV should only be able to work with Pre-Release
        /// Verification designated functions.
        /// A PRV database is distributed to affiliated entities for generating diagnostic support functionality to be evaluated.</remarks>
        public bool IsPreReleaseVerification()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                TeaCoreLogger.CloudLog.Log("IsPreReleaseVerification. Start");
                // A missing database, metadata or status list counts as PRV, so callers limit
                // themselves to PRV functions.
                if (TEACoreContext.CachedDatabaseAll == null)
                {
                    TeaCoreLogger.CloudLog.Log("TEACoreContext.CachedDatabaseAll is null ");
                    return true;
                }
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata == null)
                {
                    TeaCoreLogger.CloudLog.Log("TEACoreContext.CachedDatabaseAll.DatabaseMetadata is null ");
                    return true;
                }
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss == null)
                {
                    TeaCoreLogger.CloudLog.Log("TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss is null ");
                    return true;
                }
                // ParameterDict is not null-checked before it is counted in this log line.
                TeaCoreLogger.CloudLog.Log("ParameterDict.Count: " + TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict.Count().ToString());
                // An empty status list, unlike a null one, counts as not PRV.
                if (TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.Count == 0)
                {
                    TeaCoreLogger.CloudLog.Log("TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.Count == 0");
                    return false;
                }

                // Flag 1 means PRV, against flag 2 for RMI.
                return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags == 1;
            }
        }

        /// <summary>
        /// Gets or sets the language, given in the lower-case format (xx-YY).  If an unknown language is selected
        /// in an online database an exception is thrown.
        /// </summary>
        /// <exception cref="LanguageDoesNotExistException">Thrown if the specified language string doesn't exist in the data source</exception>
        public string Language
        {
            get { return TEACoreContext.Language; }
            set
            {
                TeaCoreLogger.CloudLog.Log("Language.set");

                // Setting the language already in use returns early and never takes the write
                // lock.
                if (TEACoreContext.Language == value)
                {
                    TeaCoreLogger.CloudLog.Log("Language.set, same");
                    return;
                }
                TeaCoreLogger.CloudLog.Log("Language.set - changed!");
                using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(_teacoreContextKey))
                {
                    // Online mode accepts only a language found in the caption language list and
                    // then only switches the name. Other modes also reload captions through
                    // SetupLanguages.
                    if (TEACoreContext.DbOpenType == DbOpenType.Online) // Online only supports one Language
                    {
                        // The list is checked with the lower-case value, but the value is stored
                        // as given.
                        if (!TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages.Contains(value.ToLower()))
                        {
                            throw log.Error(new LanguageDoesNotExistException(value));
                        }
                        TEACoreContext.Language = value;
                    }
                    else
                    {

                        TEACoreContext.Language = value;
                        TEACoreContext.SetupLanguages();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of the languages supported by the current datasource.
        /// </summary>
        /// <returns>Language strings in xx-YY (RFC3066-style, but all lower-case) format</returns>
        public IEnumerable<string> GetSupportedLanguages()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                switch (TEACoreContext.DbOpenType)
                {
                    case DbOpenType.Online:
                        // Online mode always reports only en-us.
                        return new List<string>() { "en-us" };
                    case DbOpenType.Db7:
                        {
                            // Languages come from the language criteria in the configuration of
                            // the last update; with no updates, the configuration passed on is
                            // null.
                            var last = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.LastOrDefault();
                            var xnp = new Dictionary<string, string> { { "a", "http://esw.torronix.com/apcidataupdate/1_7" } };
                            XmlUtility xml = new XmlUtility(last?.Configuration, xnp);

                            var hasLanguages = false;
                            List<string> returnList = new List<string>();
                            // en-us is always first, and duplicates are skipped.
                            returnList.Add("en-us");
                            foreach (var node in xml.GetAllNodes(".//a:Criteria[@name='language']/a:Value"))
                            {
                                hasLanguages = true;
                                string tempString = xml.GetXpathValue(node, ".").ToString().ToLower();
                                if (!returnList.Contains(tempString))
                                    returnList.Add(tempString);
                            }

                            // If the configuration names no language, the file names in the
                            // caption folder are used as language codes.
                            if (hasLanguages)
                                return returnList;

                            foreach (string file in Directory.EnumerateFiles(Db7FileSubPaths.GetPathToCaptionFolder(TEACoreContext.Db7Path)))
                            {
                                string tempString = Path.GetFileName(file);
                                if (!returnList.Contains(tempString))
                                    returnList.Add(tempString);
                            }
                            return returnList;

                        }
                    case DbOpenType.DummyInTests:
                        // A null list is replaced with an empty one so en-us can be added.
                        if (TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages == null)
                        {
                            TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages = new List<string>();
                        }
                        // Fix old databases still used in tests
                        if (!TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages.Contains("en-us"))
                        {
                            TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages.Add("en-us");
                        }
                        // Distinct hides duplicates without changing the stored list.
                        return TEACoreContext.CachedDatabaseAll.DatabaseCaption.Languages.Distinct();
                    default:
                        // Any other open type is treated as an error.
                        throw log.Error(new DatabaseException(TEACoreContext.Db7Path, "GetSupportedLanguages was called in an unknown manner."));
                }

            }
        }


        /// <summary>
        /// Sets the language to the default language which is en-us for the current datasource.
        /// </summary>
        public void SetDefaultLanguage()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToWrite(_teacoreContextKey))
            {
                // The language is set and the captions reloaded even when en-us is already active.
                TEACoreContext.Language = "en-us";
                TEACoreContext.SetupLanguages();
            }
        }

        /// <summary>
        /// Gets a metadata source for parameter definitions
        /// </summary>
        public IParameterMetadataSource MetadataSource
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a binding source for parameter definitions
        /// </summary>
        public IParameterBindingSource BindingSource
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a text source for parameter names
        /// </summary>
        public IParameterPresentationSource PresentationSource
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the source for local identifiers for parameters / PIDs when supported by the data source.(null if not supported).
        /// </summary>
        public IParameterDidInfoSource DidInfoSource
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the source for data to calculate parameter minimum and maximum values (null if not supported).
        /// </summary>
        /// <remarks>
        /// TEASource uses the TEA3 min/max algorithm, needed to calculate correct min/max values for bit-coded
        /// or text-coded parameters.
        /// </remarks>
        public IMinMaxParameterSource MinMaxParameterSource
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the source for data corresponding to DiagnosticObject classes; used for modules and trouble codes.
        /// </summary>
        public IDiagnosticObjectGroupDataSource DiagnosticObjectGroupSource
        {
            get { return this; }
        }

        /// <summary>
        /// Make sure ALL enum, unit odx and formula nodes have their odx value cached (saves time when reporting)
        /// </summary>
        internal void VerifyAllEnumsUnitsAndFormulas()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // false keeps odx values that are already cached; ResetAllEnumsUnitsAndFormulas
                // passes true to refresh them all.
                cacheContext.VerifyAllEnums(false);
                cacheContext.VerifyAllFormulas(false);
                cacheContext.VerifyAllUnits(false);
            }
        }

        /// <summary>
        /// Same as above, but forces a "refresh" of all odx values (use with care - opens all the nodes...)
        /// </summary>
        internal void ResetAllEnumsUnitsAndFormulas()
        {
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // true forces every enum, formula and unit to be reloaded, which opens all the
                // nodes.
                cacheContext.VerifyAllEnums(true);
                cacheContext.VerifyAllFormulas(true);
                cacheContext.VerifyAllUnits(true);
            }
        }


        /// <summary>
        /// Get or set if Captions should be loaded from file into the database or not. If they are stored in the repsective records they are
        /// already correct in the current language.
        /// </summary>
        public bool LoadCaptions { get; set; }


        /// <summary>
        /// Receive a SOVD text translated into the specific language from the English descriptive text,
        /// or an empty string if the descriptive text was not found in the database.
        /// </summary>
        /// <param name="englishText">English descriptive text to translate.</param>
        /// <returns>Translated text, or an empty text if the description was not found.</returns>
        public string GetT3DescriptiveTextTranslation(string englishText)
        {
            // The read lock keeps a patch from swapping the data while the text is looked up.
            using (Torronix.ApciPlus.Data.TEACoreContext.PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
                return TEACoreContext.GetSovdTextTranslation(englishText);
        }
    }
}
