namespace bp
{
    /// <summary>
    /// Texts of the sentence outputs and the telemetry parser.
    /// </summary>
    internal static class DeviceInfo
    {
        /// <summary>
        /// The empty field.
        /// </summary>
        public static string b() => "";

        /// <summary>
        /// The line terminator after a sentence.
        /// </summary>
        public static string BE() => "\r\n";
    }
}
