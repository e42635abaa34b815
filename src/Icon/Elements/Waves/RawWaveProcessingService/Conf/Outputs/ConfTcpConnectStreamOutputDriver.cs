/*
 * TCP-connect output driver settings, the same TcpConnectConfiguration type the TCP-connect input
 * kind uses.
 */
using Icon.Elements.Common.Inputs.TcpConnect;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTcpConnectStreamOutputDriver : ConfStreamOutputDriver {
        public TcpConnectConfiguration Configuration { get; set; } = null!;
    }
}
