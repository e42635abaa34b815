/*
 * Holds TextTimestampDecoder's buffered-byte timeout, in seconds; unrelated to the IP-buffer
 * configuration.
 */
namespace Icon.Elements.Common.Drivers
{
    public class TS18BinaryDriverConfiguration
    {
        public double Timeout_Seconds { get; set; }
    }
}
