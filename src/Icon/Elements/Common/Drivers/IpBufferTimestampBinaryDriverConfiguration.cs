/*
 * Holds the buffered-byte timeout, in seconds, for IpBufferTimestampDecoder.
 */
namespace Icon.Elements.Common.Drivers
{
    public class IpBufferTimestampBinaryDriverConfiguration
    {
        public double Timeout_Seconds { get; set; }
    }
}
