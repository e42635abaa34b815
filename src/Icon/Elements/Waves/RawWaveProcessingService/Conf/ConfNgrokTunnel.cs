/*
 * Tunnel settings under ConfWebViewServer; the only value is an auth token read from XML.
 */
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfNgrokTunnel {
        public string AuthToken { get; set; } = null!;
    }
}
