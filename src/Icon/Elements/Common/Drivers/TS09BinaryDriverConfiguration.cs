/*
 * Adds nothing, so it configures IpBufferTimestampDecoder like its base.
 */
namespace Icon.Elements.Common.Drivers
{
    public class TS09BinaryDriverConfiguration : IpBufferTimestampBinaryDriverConfiguration
    {
    }
}
