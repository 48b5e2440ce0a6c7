namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    /// <summary>
    /// Provide Constant string definition of application Message version
    /// </summary>
    public static class MessageVersion
    {
        /// <value>
        /// "NotSpecified" string constant
        /// </value>
        public static string NotSpecified => null;
        
        public static string One => "1";

        /// <value>
        /// Version to be used for application request messages
        /// </value>
        public static string VersionForSending => NotSpecified;
    }
}
