namespace Torronix.ApciPlus.Architecture.Commands.DefineDynamicDataIdentifier
{
    /// <summary>
    /// Class saving define dynamic data identifier progress args.
    /// </summary>
    public class DefineDynamicDataIdentifierProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the DefineDynamicDataIdentifierProgressChangedEventArgs
        /// </summary>
        /// <param name="percentage">Precentage 0-100</param>
        /// <param name="userState">User specified object</param>
        public DefineDynamicDataIdentifierProgressChangedEventArgs(int percentage, object userState)
        {
            // Only the percentage is kept; the value is stored as given, without range checks.
            Percentage = percentage;
        }

        /// <summary>
        /// Gets precentage 0-100
        /// </summary>
        public int Percentage { get; }
    }
}
