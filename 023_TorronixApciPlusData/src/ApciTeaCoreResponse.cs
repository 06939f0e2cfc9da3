/*
 * Serializable response that carries its request, a highest revision ID, a byte array, and
 * dictionaries mapping strings to strings and to byte arrays.
 */
namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class ApciTeaCoreResponse
    {
        public ApciTeaCoreRequest ApciTeaCoreRequest { get; set; }
        public long HighestRevisionID { get; set; }
        public byte[] CompressedDatabaseAll { get; set; }
        public Dictionary<string, string> MswAndBuildToShaDict { get; set; }
        public Dictionary<string, byte[]> CompressedDatabaseMswDict { get; set; }
    }
}
