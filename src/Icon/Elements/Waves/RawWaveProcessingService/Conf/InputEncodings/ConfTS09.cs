/*
 * Selected by the TS09 element; adds nothing to ConfIpBufferTimestamp, so it decodes the same way.
 */
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTS09 : ConfIpBufferTimestamp { }
}
