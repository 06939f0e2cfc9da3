/*
 * Decryption failure for a file, error code 10002; the name goes into Data only when not blank.
 */
namespace ElvaRo.SharedKernel.Exceptions;

[ErrorCode(10002)]
public class DecryptionException : ExceptionBase
{
   public DecryptionException(String fileName, Exception exception)
    : base($"Failed to decrypt {fileName} file.", exception)
   {
      if (!String.IsNullOrWhiteSpace(fileName))
      {
         Data["FileName"] = fileName;
      }
   }
}
