using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Tea2.DataSource;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Low-level test access to one node. Lengths are passed as bytes, so each buffer length must
    /// fit in 0 to 255, and results come back through ref parameters rather than return values.
    /// </summary>
    public interface ITea2Test
    {
        /// <summary>
        /// Gets or sets the data source that is used by the test.
        /// </summary>
        /// <value>The data source.</value>
        ITestDataSource DataSource { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        IConnection Connection { get; set; }

        /// <summary>
        /// Gets the test info for the test.
        /// </summary>
        /// <returns></returns>
        TestInfo GetTestInfo();

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>The node.</value>
        Tea2Node Node { get; }

        /// <summary>
        /// Executes the test.
        /// </summary>
        /// <param name="fingerPrint">The finger print.</param>
        /// <param name="inData">The in data.</param>
        /// <param name="inDataLength">Length of the in data.</param>
        /// <param name="responseCode">The response code.</param>
        /// <param name="outData">The out data.</param>
        /// <param name="outDataLength">Length of the out data.</param>
        void ExecuteTest(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);
        
        /// <summary>
        /// Fetches the result of a test started earlier with ExecuteTest; outData and outDataLength
        /// are filled through ref, so the caller should not rely on the array it passed in.
        /// </summary>
        void GetTestResult(Fingerprint fingerPrint, ref byte responseCode, ref byte[] outData, ref byte outDataLength);

        /// <summary>
        /// Controls the output.
        /// </summary>
        /// <param name="fingerPrint">The finger print.</param>
        /// <param name="inData">The in data.</param>
        /// <param name="inDataLength">Length of the in data.</param>
        /// <param name="responseCode">The response code.</param>
        /// <param name="outData">The out data.</param>
        /// <param name="outDataLength">Length of the out data.</param>
        void ControlOutput(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);

        /// <summary>
        /// Gets the status input.
        /// </summary>
        /// <param name="fingerPrint">The finger print.</param>
        /// <param name="inData">The in data.</param>
        /// <param name="inDataLength">Length of the in data.</param>
        /// <param name="responseCode">The response code.</param>
        /// <param name="outData">The out data.</param>
        /// <param name="outDataLength">Length of the out data.</param>
        void GetStatusInput(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);

        /// <summary>
        /// Sends a custom command.
        /// </summary>
        /// <param name="inData">The in data.</param>
        /// <param name="inDataLength">Length of the in data.</param>
        /// <param name="outData">The out data.</param>
        /// <param name="outDataLength">Length of the out data.</param>
        void ExchangeData(byte[] inData, byte inDataLength, ref byte[] outData, ref byte outDataLength);

        /// <summary>
        /// Normal mode
        /// </summary>
        void SetECUNormalMode();
    }
}
