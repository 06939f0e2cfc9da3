/*
 * Holds send and receive timeouts and a retry count in an Apci.ComProps struct. The constructor
 * and the properties read and write that struct's fields directly.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    public class CommunicationProperties
    {
        public CommunicationProperties(uint sendTimeout, uint receiveTimeout, byte numberOfRetries)
        {
            this.comStruct.numberOfRetries = numberOfRetries;
            this.comStruct.receiveTimeout = receiveTimeout;
            this.comStruct.sendTimeout = sendTimeout;
        }

        public uint SendTimeout 
        {
            set { comStruct.sendTimeout = value; }
            get { return comStruct.sendTimeout; }
        }

        public uint ReceiveTimeout 
        { 
            set { comStruct.receiveTimeout = value; }
            get { return comStruct.receiveTimeout; }
        }

        public byte NumberOfRetries 
        { 
            set { comStruct.numberOfRetries = value; }
            get { return comStruct.numberOfRetries; }
        } 
        
        #region Internal declarations
        /// <summary>
        /// This is a field rather than a property so that it can be passed by ref to the service
        /// calls.
        /// </summary>
        internal Apci.ComProps comStruct;
        #endregion
    }
}
