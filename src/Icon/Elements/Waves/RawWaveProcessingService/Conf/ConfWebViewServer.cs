/*
 * Web view server settings: a port, 32887 when the XML omits it, and the tunnel section.
 */
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfWebViewServer {
        public int Port { get; set; } = 32887;

        public ConfNgrokTunnel NgrokTunnel { get; set; } = null!;
    }
}
